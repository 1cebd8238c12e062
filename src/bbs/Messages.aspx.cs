using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
namespace bbs
{
	/// <summary>
	/// Messages 的摘要说明。
	/// </summary>
	public class Messages : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Label msg;
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Literal showpagestr;
		protected System.Web.UI.WebControls.Button delmsg;
		protected System.Web.UI.WebControls.LinkButton LinkButton2;
		protected System.Web.UI.WebControls.LinkButton LinkButton3;
		protected System.Web.UI.WebControls.LinkButton doall1;
		protected System.Web.UI.WebControls.LinkButton doall2;
		protected System.Web.UI.WebControls.LinkButton doall3;
		protected System.Web.UI.WebControls.LinkButton clearall;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.TextBox outputmsg;
		protected Header myheader;
		protected Footer myfooter;

		private inc bic=new inc();
		private bool isoutbox;string boxname;
		@var.UserInfo info;int timespan;
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			// Viewing messages needs a logged-in user in Session["Board"]. Without one the request
			// goes to the error page.
			if(Session["Board"]==null)
			{
				Server.Transfer("Errors.aspx?p=false&v=查看短消息&msg=您必须先登录才能查看短消息");
				myheader.user="访客";
				timespan=@var.ng_timespan;
			}
			else
			{
				info=(@var.UserInfo)Session["Board"];
				myheader.user=info.UserName;
				timespan=info.TimeSpan;
			}
			string skin=@var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=@var.ng_boardname;
			myheader.info="<a href=\"Messages.aspx\" class=\"i_pluscolor\">我的短信</a>";
			myheader.logourl=@var.ng_logo;
			myheader.ads=@var.ng_ads_header;
			myfooter.ads=@var.ng_ads_footer;
			
			// Any action other than "outbox", including none, selects the inbox. This runs on
			// every request, because the click handlers run after Page_Load and read isoutbox and
			// boxname.
			if(Request.QueryString["action"]=="outbox"){isoutbox=true;boxname="发件箱";}
			else{isoutbox=false;boxname="收件箱";}
			// Only the export handler shows Table3, so it is hidden on every other request.
			Table3.Visible=false;
			// The list is built only on the first request. Every postback handler hides Table1 or
			// transfers away, so it is not rebuilt.
			if(!Page.IsPostBack)
			{
              Table2.Visible=false;
			  string spage=Request.QueryString["page"];
			  // A page value that is not a number makes Int32.Parse throw.
			  int page=((spage==null)||(spage==""))?1:Int32.Parse(spage);
			  bic.OnlineUp(false,info.UserName,"查看论坛短消息");
			  string query;
			  if(isoutbox)
			  {
				  query="action=outbox&";
				  // The outbox has no read-status column, so the spanning rows shrink to 3 columns
				  // and the header cell for that column is hidden.
				  Table1.Rows[0].Cells[0].ColumnSpan=3;
				  Table1.Rows[1].Cells[0].ColumnSpan=3;
				  Table1.Rows[3].Cells[0].ColumnSpan=3;
				  Table1.Rows[2].Cells[2].Visible=false;
				  Table1.Rows[2].Cells[0].Text="收件人";
				  Table1.Rows[0].Cells[0].Text="短消息"+"发件箱";
				  doall3.Visible=false;
			  }
			  else {query="action=inbox&";}
			  int pagesize=10;
			  DataSet myData=new DataSet();
				OleDbConnection myConn=new OleDbConnection(@var.ng_conn);
				myConn.Open();
				OleDbCommand myComm=new OleDbCommand();
				myComm.Connection=myConn;
				if(isoutbox)
				{
				myComm.CommandText="select count(id) as co from [ng_qq] where [fromwho]=? and [sendbox]=?";
				myComm.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["fromwho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=true;
				}
				else
				{
				myComm.CommandText="select count(id) as co from [ng_qq] where [towho]=? and [sendbox]=?";
				myComm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["towho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=false;
				}
				int totalrecord=(int)myComm.ExecuteScalar();
				// Integer division rounded up: 25 messages at 10 per page give 2 + 1 = 3 pages, 20
				// give 2, and 0 give 0.
				int actualpage=(int)Math.Floor((double)(totalrecord/pagesize))+((totalrecord%pagesize==0)?0:1);
				// With zero pages the requested page is left alone, and the fill below just
				// returns no rows.
				if(page<1){page=1;}
				else if((actualpage>0)&&(page>actualpage)){page=actualpage;}

				OleDbDataAdapter myComm2=new OleDbDataAdapter();
				myComm2.SelectCommand=new OleDbCommand();
				myComm2.SelectCommand.Connection=myConn;
				if(isoutbox)
				{
				myComm2.SelectCommand.CommandText="select [id],[towho],[msgtitle] from [ng_qq] where [fromwho]=? and [sendbox]=? order by [sendtime] desc";
				myComm2.SelectCommand.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
				myComm2.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm2.SelectCommand.Parameters["fromwho"].Value=info.UserName;
				myComm2.SelectCommand.Parameters["sendbox"].Value=true;
				}
				else
				{
				myComm2.SelectCommand.CommandText="select [id],[fromwho],[msgtitle],[readed] from [ng_qq] where [towho]=? and [sendbox]=? order by [sendtime] desc";
				myComm2.SelectCommand.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				myComm2.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm2.SelectCommand.Parameters["towho"].Value=info.UserName;
				myComm2.SelectCommand.Parameters["sendbox"].Value=false;
				}
				// Skips (page-1)*pagesize rows and keeps the next pagesize, so page 3 shows rows
				// 21 to 30.
				myComm2.Fill(myData,(page-1)*pagesize,pagesize,"webicq");
				myComm2.Dispose();
				myConn.Close();
                myConn.Dispose();
				// Rows 0 to 2 are the title, info and column-header rows from the markup, and row
				// 3 follows the list. New rows go in before it, and the index moves on so they
				// stay in newest-first order.
				int insert_row_index=3;
				if(isoutbox)
				{
				foreach(DataRow webicq_row in myData.Tables["webicq"].Rows)
				{
					// Create new row.
                  TableRow tRow=new TableRow();
				  tRow.CssClass="i_all_color1";
				  // Create new cells and add to row.
                  TableCell td0=new TableCell();
				  td0.HorizontalAlign=HorizontalAlign.Center;
				  td0.Height=new Unit(30,UnitType.Pixel);
				  td0.Text=webicq_row["towho"].ToString();
				  
				  TableCell td1=new TableCell();
				  td1.HorizontalAlign=HorizontalAlign.Center;
				  // The title is cut first and HTML-encoded next, and only then are spaces turned
				  // into &nbsp; so the added entities are not encoded again.
				  td1.Text="<a href=\"MessShow.aspx?action=outbox&id="+webicq_row["id"]+"\">"+Server.HtmlEncode(bic.CutString(webicq_row["msgtitle"].ToString(),30,26)).Replace(" ","&nbsp;")+"</a>";
				  
				  TableCell td2=new TableCell();
				  td2.HorizontalAlign=HorizontalAlign.Center;
			      // These checkboxes are read back by delmsg_Click through Request.Form["delid"].
			      td2.Text="<input type=\"checkbox\" name=\"delid\" value=\""+webicq_row["id"]+"\" />";

				  tRow.Cells.Add(td0);
				  tRow.Cells.Add(td1);
				  tRow.Cells.Add(td2);

				  // Insert new row into table.
                  Table1.Rows.AddAt(insert_row_index,tRow);
				  insert_row_index++;
					
				}
				}
				else
				{
				foreach(DataRow webicq_row in myData.Tables["webicq"].Rows)
				{
					// Create new row.
                  TableRow tRow=new TableRow();
				  tRow.CssClass="i_all_color1";
				  // Create new cells and add to row.
                  TableCell td0=new TableCell();
				  td0.HorizontalAlign=HorizontalAlign.Center;
				  td0.Text=webicq_row["fromwho"].ToString();
				  
				  TableCell td1=new TableCell();
				  td1.HorizontalAlign=HorizontalAlign.Center;
				  td1.Text="<a href=\"MessShow.aspx?action=inbox&id="+webicq_row["id"]+"\">"+Server.HtmlEncode(bic.CutString(webicq_row["msgtitle"].ToString(),30,26)).Replace(" ","&nbsp;")+"</a>";
				  
				  TableCell td2=new TableCell();
				  td2.HorizontalAlign=HorizontalAlign.Center;
				  // Inbox rows only; the readed column must hold a boolean, and a null value would
				  // fail the cast.
				  if((bool)webicq_row["readed"])
				  {td2.Text="<span ipop=\"已读\" class=\"i_msg_read\"></span>";}
				  else
				  {td2.Text="<span ipop=\"未读\" class=\"i_msg_unread\"></span>";}

				  TableCell td3=new TableCell();
				  td3.HorizontalAlign=HorizontalAlign.Center;
			      td3.Text="<input type=\"checkbox\" name=\"delid\" value=\""+webicq_row["id"]+"\" />";

				  tRow.Cells.Add(td0);
				  tRow.Cells.Add(td1);
				  tRow.Cells.Add(td2);
				  tRow.Cells.Add(td3);
				  // Insert new row into table.
                  Table1.Rows.AddAt(insert_row_index,tRow);
				  insert_row_index++;
					
				}
				}
			  string showpage;
			  if(actualpage<=1){showpage=boxname+"只有一页";}
			  else{showpage=bic.makepagelink("Messages.aspx?"+query+"page=",pagesize,6,actualpage,page);}
			  if(totalrecord==0){showpagestr.Text=showpage+"<br />"+boxname+"中还没有任何短消息";}
			  else
			  {
				  showpagestr.Text=showpage+"<br />"+boxname+"中共有<b>"+totalrecord+"</b>条短消息";
			  }
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// The handlers are wired in InitializeComponent before base.OnInit runs, so Page_Load
			// is attached before the Load event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.delmsg.Click += new System.EventHandler(this.delmsg_Click);
			this.clearall.Click += new System.EventHandler(this.doall1_Click);
			this.doall1.Click += new System.EventHandler(this.doall1_Click);
			this.doall2.Click += new System.EventHandler(this.doall2_Click);
			this.doall3.Click += new System.EventHandler(this.doall3_Click);

		}
		#endregion

		private void delmsg_Click(object sender, System.EventArgs e)
		{
			// Checked boxes named delid arrive as one comma-joined string of message ids, such as
			// "12,15,30".
			string selected=Request.Form["delid"];
			if((selected==null)||(selected==""))
			{
				Server.Transfer("Errors.aspx?p=false&v=删除短消息&msg=请至少选择一个短消息进行删除");
			}
			string where;
			if(selected.IndexOf(",")!=-1)
			{
				string[] selected_array=selected.Split(',');
				// Every comma-separated id must parse as an integer before the list is pasted into
				// the SQL text; any that fails sends the user to the error page.
				foreach(string str in selected_array)
				{
					try
					{Int32.Parse(str);}
					catch{Server.Transfer("Errors.aspx?p=false&v=删除短消息&msg=请不要使用非法手段攻击论坛");}
				}
				where=" id in ("+selected+")";
			}
			else
			{
				int tmp=Int32.Parse(selected);
				where=" id="+selected;
			}

				OleDbConnection myConn=new OleDbConnection(@var.ng_conn);
				myConn.Open();
				OleDbCommand myComm=new OleDbCommand();
				myComm.Connection=myConn;
				if(isoutbox)
				{
				// The filter text starts with a space, so this reads "...and id in (...)"; the
				// owner and box parameters still limit the delete to this user's messages in the
				// current box.
				myComm.CommandText="delete from [ng_qq] where [fromwho]=? and [sendbox]=? and"+where;
				myComm.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["fromwho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=true;
				}
				else
				{
				myComm.CommandText="delete from [ng_qq] where [towho]=? and [sendbox]=? and"+where;
				myComm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["towho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=false;
				}
				// ExecuteNonQuery returns the number of rows affected. The connection is closed
				// before Server.Transfer, because the transfer ends the request and the lines
				// after it do not run.
				if(myComm.ExecuteNonQuery()==0)
				{
                    myConn.Close();
                    myConn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=删除短消息&msg=没有删除任何短消息");
				}
				myConn.Close();
                myConn.Dispose();
                Table1.Visible=false;
                Table2.Visible=true;
                msg.Text="成功删除了指定的短消息";
		}

		/// <summary>
		/// Deletes every message in the current box. clearall is wired to this handler as well.
		/// </summary>
		private void doall1_Click(object sender, System.EventArgs e)
		{
				OleDbConnection myConn=new OleDbConnection(@var.ng_conn);
				myConn.Open();
				OleDbCommand myComm=new OleDbCommand();
				myComm.Connection=myConn;
				if(isoutbox)
				{
				myComm.CommandText="delete from [ng_qq] where [fromwho]=? and [sendbox]=?";
				myComm.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["fromwho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=true;
				}
				else
				{
				myComm.CommandText="delete from [ng_qq] where [towho]=? and [sendbox]=?";
				myComm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["towho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=false;
				}
				// Zero affected rows means the box was already empty.
				if(myComm.ExecuteNonQuery()==0)
				{
                    myConn.Close();
                    myConn.Dispose();
				    Server.Transfer("Errors.aspx?p=false&v=删除短消息&msg=没有删除任何短消息");
				}
				myConn.Close();
                myConn.Dispose();
                Table1.Visible=false;
                Table2.Visible=true;
                msg.Text="成功删除了所有"+boxname+"中的短消息";
		}

		/// <summary>
		/// Exports the whole current box, newest first, as plain text in a text box. It does not
		/// page.
		/// </summary>
		private void doall2_Click(object sender, System.EventArgs e)
		{
            DataSet myData=new DataSet();
			OleDbConnection myConn=new OleDbConnection(@var.ng_conn);
			myConn.Open();
			OleDbDataAdapter myComm=new OleDbDataAdapter();
			myComm.SelectCommand=new OleDbCommand();
			myComm.SelectCommand.Connection=myConn;
				if(isoutbox)
				{
				myComm.SelectCommand.CommandText="select [towho],[sendtime],[msgtitle],[msgtext] from [ng_qq] where [fromwho]=? and [sendbox]=? order by [sendtime] desc";
				myComm.SelectCommand.Parameters.Add(new OleDbParameter("fromwho",OleDbType.VarWChar,20,"fromwho"));
				myComm.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.SelectCommand.Parameters["fromwho"].Value=info.UserName;
				myComm.SelectCommand.Parameters["sendbox"].Value=true;
				}
				else
				{
				myComm.SelectCommand.CommandText="select [fromwho],[sendtime],[msgtitle],[msgtext] from [ng_qq] where [towho]=? and [sendbox]=? order by [sendtime] desc";
				myComm.SelectCommand.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				myComm.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.SelectCommand.Parameters["towho"].Value=info.UserName;
				myComm.SelectCommand.Parameters["sendbox"].Value=false;
				}
			myComm.Fill(myData,"webicq");
			myComm.Dispose();
			myConn.Close();
            myConn.Dispose();
			//输出
			string outputstr;
			// Times are shifted by the user's hour offset: with TimeSpan 8, a message stored at
			// 02:00 shows as 10:00.
			outputstr=@var.ng_boardname+"中"+info.UserName+"的短信息"+boxname+"导出内容\n(导出时间："+System.DateTime.Now.AddHours(info.TimeSpan)+")\n----------------------------------------\n\n";
			if(isoutbox)
			{
			foreach(DataRow webicq_row in myData.Tables["webicq"].Rows)
			{
			    outputstr=outputstr+"[收件对象]："+webicq_row["towho"]+"\n"+"[发送时间]："+((DateTime)webicq_row["sendtime"]).AddHours(info.TimeSpan)+"\n"+"[短信标题]："+webicq_row["msgtitle"]+"\n"+"[短信内容]："+webicq_row["msgtext"]+"\n\n";
			}
			}
			else
			{
			foreach(DataRow webicq_row in myData.Tables["webicq"].Rows)
			{
			    outputstr=outputstr+"[发件对象]："+webicq_row["fromwho"]+"\n"+"[接收时间]："+((DateTime)webicq_row["sendtime"]).AddHours(info.TimeSpan)+"\n"+"[短信标题]："+webicq_row["msgtitle"]+"\n"+"[短信内容]："+webicq_row["msgtext"]+"\n\n";
			}
			}
            outputstr=outputstr+"\n本站全体管理人员向您问好\n----------------------------\nBoard 由www.forum-maker.example荣誉出品\n官方论坛:http://www.forum-maker.example";
			Table1.Visible=false;
            Table2.Visible=false;
            Table3.Visible=true;
			outputmsg.Text=outputstr;
		}

		/// <summary>
		/// Marks all inbox messages read. It ignores isoutbox, and its button is hidden in outbox
		/// view.
		/// </summary>
		private void doall3_Click(object sender, System.EventArgs e)
		{
				OleDbConnection myConn=new OleDbConnection(@var.ng_conn);
				myConn.Open();
				OleDbCommand myComm=new OleDbCommand();
				myComm.Connection=myConn;
				// OLE DB parameters bind by position, not by name, so they are added in the order
				// of the placeholders: readed, then towho, then sendbox.
				myComm.CommandText="update [ng_qq] set [readed]=? where [towho]=? and [sendbox]=?";
				myComm.Parameters.Add(new OleDbParameter("readed",OleDbType.Boolean,2,"readed"));
				myComm.Parameters.Add(new OleDbParameter("towho",OleDbType.VarWChar,20,"towho"));
				myComm.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean,2,"sendbox"));
				myComm.Parameters["readed"].Value=true;
				myComm.Parameters["towho"].Value=info.UserName;
				myComm.Parameters["sendbox"].Value=false;
				// Zero means no inbox message matched this user.
				if(myComm.ExecuteNonQuery()==0)
				{
                    myConn.Close();
                    myConn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=标记短消息&msg=没有标记任何短消息为已读");
				}
				myConn.Close();
                myConn.Dispose();
                Table1.Visible=false;
                Table2.Visible=true;
                msg.Text="成功标记了所有的短消息为已读";
		}

	}
}
