using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.Data;
using System.Data.OleDb;

namespace bbs
{
	/// <summary>
	/// Lists the signed-in user's short messages one page at a time and handles delete, delete all,
	/// export and mark all read. Rows with sendbox true are outbox copies and rows with false are
	/// inbox copies.
	/// </summary>
	public class NowMessages : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
		inc bic=new inc();
		var.UserInfo info;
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

		bool isoutbox;
		string boxname;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Server.Transfer ends the current request, so info is only read when a session user
			// exists.
			if(Session["NowBoard"]==null)
				Server.Transfer("NowError.aspx?p=false&v=查看短消息&msg=你必须先登录才能查看短消息");
			info=(var.UserInfo)Session["NowBoard"];
			string defaultskin=@var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(defaultskin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=@var.ng_boardname;

			// Any action other than "outbox", including none, falls back to the inbox. This runs
			// on postbacks too, because the click handlers read isoutbox and boxname.
			if(Request.QueryString["action"]=="outbox")
			{
				isoutbox=true;
				boxname="发件箱";
			}
			else
			{
				isoutbox=false;
				boxname="收件箱";
			}

			// Only doall2_Click shows the export box, so it starts hidden on every request.
			Table3.Visible=false;
			if(!Page.IsPostBack)
			{
				Table2.Visible=false;

				string pid=Request.QueryString["page"];
				int pagenum;
				// A missing or empty page parameter means page 1.
				if(pid==null || pid=="")
					pagenum=1;
				else
					pagenum=int.Parse(pid);

				bic.OnlineUp(false,info.UserName,"查看论坛短消息");
				string urlstr;
				if(isoutbox)
				{
					urlstr="action=outbox&";
					// The outbox has no read-state column, so header rows span 3 cells instead of
					// 4. Marking as read applies only to the inbox, so doall3 is hidden.
					Table1.Rows[0].Cells[0].ColumnSpan=3;
					Table1.Rows[1].Cells[0].ColumnSpan=3;
					Table1.Rows[3].Cells[0].ColumnSpan=3;
					Table1.Rows[2].Cells[2].Visible=false;
					Table1.Rows[2].Cells[0].Text="收件人";

					Table1.Rows[0].Cells[0].Text="短消息发件箱";
					doall3.Visible=false;
				}
				else
				{
					urlstr="action=inbox&";
				}


				int MAX = 10;//定义每页显示信息的最大数量
				DataSet objds = new DataSet();    
				OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
				oleconn.Open();
				OleDbCommand olecmd=new OleDbCommand();
				olecmd.Connection=oleconn;
				//*******************以下是按页读取信息的关键部分******************
				if(isoutbox)
				{
					// The count uses the same filter as the page query below, so the page count
					// matches the rows that can be shown.
					olecmd.CommandText = "select count(id) as co from [webicq] where [fromwho]=? and [sendbox]=?";
					olecmd.Parameters.Add(new OleDbParameter("fromwho", OleDbType.VarWChar,20,"fromwho"));
					olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
					olecmd.Parameters["fromwho"].Value=info.UserName;
					olecmd.Parameters["sendbox"].Value=true;
				}
				else
				{
					olecmd.CommandText = "select count(id) as co from [webicq] where [towho]=? and [sendbox]=?";
					olecmd.Parameters.Add(new OleDbParameter("towho", OleDbType.VarWChar,20,"towho"));
					olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
					olecmd.Parameters["towho"].Value=info.UserName;
					olecmd.Parameters["sendbox"].Value=false;
				}
					 
				int RecordSum=(int)olecmd.ExecuteScalar(); //获取记录总数          
				// RecordSum/MAX is already integer division, so the floor changes nothing. For
				// example, 25 records give 2+1=3 pages, 20 give 2, and 0 give 0.
				int PageCount=(int)Math.Floor((double)(RecordSum/MAX))+(RecordSum%MAX==0?0:1);//获取总页数
				// With no records PageCount is 0 and pagenum stays 1. Fill then starts at record 0
				// and returns no rows.
				if(pagenum<1)
					pagenum=1;
				else if(PageCount>0 && pagenum>PageCount)
					pagenum=PageCount;

				OleDbDataAdapter objda =new OleDbDataAdapter();
				objda.SelectCommand = new OleDbCommand();
				objda.SelectCommand.Connection = oleconn;
				if(isoutbox)
				{
					objda.SelectCommand.CommandText = "select [id],[towho],[msgtitle] from [webicq] where [fromwho]=? and [sendbox]=? order by [sendtime] desc";
					objda.SelectCommand.Parameters.Add(new OleDbParameter("fromwho", OleDbType.VarWChar,20,"fromwho"));
					objda.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
					objda.SelectCommand.Parameters["fromwho"].Value=info.UserName;
					objda.SelectCommand.Parameters["sendbox"].Value=true;
				}
				else
				{
					objda.SelectCommand.CommandText = "select [id],[fromwho],[msgtitle],[readed] from [webicq] where [towho]=? and [sendbox]=? order by [sendtime] desc";
					objda.SelectCommand.Parameters.Add(new OleDbParameter("towho", OleDbType.VarWChar,20,"towho"));
					objda.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
					objda.SelectCommand.Parameters["towho"].Value=info.UserName;
					objda.SelectCommand.Parameters["sendbox"].Value=false;
				}
				// Fill skips rows on the client: page 3 with MAX 10 skips 20 records and keeps up
				// to 10.
				objda.Fill(objds,(pagenum-1)*MAX,MAX,"webicq");
				objda.Dispose();
				oleconn.Close();
				oleconn.Dispose();


				// Rows 0 to 2 are header rows. New rows are inserted from index 3, so the row that
				// was at index 3 stays below the list.
				int TableIndex=3;
				if(isoutbox)
				{
					foreach(DataRow dr in objds.Tables["webicq"].Rows)
					{
						TableRow tr=new TableRow();
						tr.CssClass="i_all_color1";

						TableCell tc1=new TableCell();
						tc1.HorizontalAlign=HorizontalAlign.Center;
						tc1.Text=dr["towho"].ToString();

						TableCell tc2=new TableCell();
						tc2.HorizontalAlign=HorizontalAlign.Left;
	               

						// The title is shortened first and then HTML-encoded. Spaces become &nbsp;
						// so runs of spaces keep their width.
						tc2.Text="<a href=\"NowMessagesShow.aspx?action=outbox&id="+dr["id"]+"\">"+Server.HtmlEncode(bic.CutString(dr["msgtitle"].ToString(),30,26)).Replace(" ","&nbsp;")+"</a>";

						TableCell tc3=new TableCell();
						tc3.HorizontalAlign=HorizontalAlign.Center;
						// Every checked box posts its id under the name delid. delmsg_Click reads
						// them as one comma-joined value.
						tc3.Text="<input type=\"checkbox\" name=\"delid\" value=\""+dr["id"]+"\" />";

						tr.Cells.Add(tc1);
						tr.Cells.Add(tc2);
						tr.Cells.Add(tc3);

						Table1.Rows.AddAt(TableIndex,tr);
						TableIndex++;
					}
				}
				else
				{
					foreach(DataRow dr in objds.Tables["webicq"].Rows)
					{
						TableRow tr=new TableRow();
						tr.CssClass="i_all_color1";

						TableCell tc1=new TableCell();
						tc1.HorizontalAlign=HorizontalAlign.Center;
						tc1.Text=dr["fromwho"].ToString();

						TableCell tc2=new TableCell();
						tc2.HorizontalAlign=HorizontalAlign.Left;
	               

						tc2.Text="<a href=\"NowMessagesShow.aspx?action=inbox&id="+dr["id"]+"\">"+Server.HtmlEncode(bic.CutString(dr["msgtitle"].ToString(),30,26)).Replace(" ","&nbsp;")+"</a>";

						TableCell tc3=new TableCell();
						tc3.HorizontalAlign=HorizontalAlign.Center;
						if((bool)dr["readed"])
							tc3.Text="<span ipop=\"已读\" class=\"i_msg_read\"></span>";
						else
							tc3.Text="<span ipop=\"未读\" class=\"i_msg_unread\"></span>";

						TableCell tc4=new TableCell();
						tc4.HorizontalAlign=HorizontalAlign.Center;
						tc4.Text="<input type=\"checkbox\" name=\"delid\" value=\""+dr["id"]+"\" />";

						tr.Cells.Add(tc1);
						tr.Cells.Add(tc2);
						tr.Cells.Add(tc3);
						tr.Cells.Add(tc4);

						Table1.Rows.AddAt(TableIndex,tr);
						TableIndex++;
					}
				}

				string showpage;
				// A single page, or an empty box, shows plain text instead of page links.
				if(PageCount<=1)
					showpage=boxname+"只有一页";
				else
					showpage=bic.makepagelink("NowMessages.aspx?"+urlstr+"page=",MAX,6,PageCount,pagenum);//取得分页字符串
					
				if(RecordSum==0)
				{
					showpagestr.Text=showpage+"<br />"+boxname+"中还没有任何短消息";
				}
				else
				{
					showpagestr.Text=showpage+"<br />"+boxname+"中共有<b>"+RecordSum+"</b>条短消息";
				}
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			// Request.Form joins several checked values with commas, for example "4,9,12".
			string vid=Request.Form["delid"];
			if(vid==null || vid=="")
			{
				Server.Transfer("NowError.aspx?p=false&v=删除短消息&msg=请至少选择一个短消息进行删除");
			}

			string where;

			// Each piece must parse as an int or the request goes to the error page. The joined
			// string is then used as the IN list.
			if(vid.IndexOf(",")!=-1)
			{
				string[] iarr=vid.Split(',');
				foreach(string v in iarr)
				{
					try
					{
						int vid2=int.Parse(v);
					}
					catch
					{
						Server.Transfer("NowError.aspx?p=false&v=删除短消息&msg=请不要使用非法手段攻击论坛");
					}
				}
				where=" id in ("+vid+")";
			}
			else
			{
				int vid2=int.Parse(vid);
				where=" id="+vid;
			}

			OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
			oleconn.Open();
			OleDbCommand olecmd=new OleDbCommand();
			olecmd.Connection=oleconn;
			if(isoutbox)
			{
				// The owner and sendbox conditions limit deletion to the current user's rows in
				// the current box. The where text starts with a space, which separates it from
				// "and".
				olecmd.CommandText="delete from [webicq] where [fromwho]=? and [sendbox]=? and"+where;
				olecmd.Parameters.Add(new OleDbParameter("fromwho", OleDbType.VarWChar,20,"fromwho"));
				olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
				olecmd.Parameters["fromwho"].Value=info.UserName;
				olecmd.Parameters["sendbox"].Value=true;
			}
			else
			{
				olecmd.CommandText="delete from [webicq] where [towho]=? and [sendbox]=? and"+where;
				olecmd.Parameters.Add(new OleDbParameter("towho", OleDbType.VarWChar,20,"towho"));
				olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
				olecmd.Parameters["towho"].Value=info.UserName;
				olecmd.Parameters["sendbox"].Value=false;
			}
				
			int res=olecmd.ExecuteNonQuery();
			// The connection is closed before Server.Transfer because the transfer skips the lines
			// after it. The same holds in the other handlers.
			if(res==0)
			{
				oleconn.Close();
				oleconn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=删除短消息&msg=没有删除任何短消息");
			}
			oleconn.Close();
			oleconn.Dispose();

			Table1.Visible=false;
			Table2.Visible=true;
			msg.Text="成功删除了指定的短消息";
		}


		/// <summary>
		/// Both clearall and doall1 are wired to this handler. It deletes every message in the
		/// current box.
		/// </summary>
		private void doall1_Click(object sender, System.EventArgs e)
		{
			OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
			oleconn.Open();
			OleDbCommand olecmd=new OleDbCommand();
			olecmd.Connection=oleconn;
			if(isoutbox)
			{
				olecmd.CommandText="delete from [webicq] where [fromwho]=? and [sendbox]=?";
				olecmd.Parameters.Add(new OleDbParameter("fromwho", OleDbType.VarWChar,20,"fromwho"));
				olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
				olecmd.Parameters["fromwho"].Value=info.UserName;
				olecmd.Parameters["sendbox"].Value=true;
			}
			else
			{
				olecmd.CommandText="delete from [webicq] where [towho]=? and [sendbox]=?";
				olecmd.Parameters.Add(new OleDbParameter("towho", OleDbType.VarWChar,20,"towho"));
				olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
				olecmd.Parameters["towho"].Value=info.UserName;
				olecmd.Parameters["sendbox"].Value=false;
			}
				
			int res=olecmd.ExecuteNonQuery();
			if(res==0)
			{
				oleconn.Close();
				oleconn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=删除短消息&msg=没有删除任何短消息");
			}
			oleconn.Close();
			oleconn.Dispose();

			Table1.Visible=false;
			Table2.Visible=true;
			msg.Text="成功删除了所有"+boxname+"中的短消息";
		}

		/// <summary>
		/// Exports the whole current box, newest first and without paging, as plain text into
		/// outputmsg.
		/// </summary>
		private void doall2_Click(object sender, System.EventArgs e)
		{
			DataSet objds = new DataSet();    
			OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
			oleconn.Open();
			OleDbDataAdapter objda =new OleDbDataAdapter();
			objda.SelectCommand = new OleDbCommand();
			objda.SelectCommand.Connection = oleconn;
			if(isoutbox)
			{
				objda.SelectCommand.CommandText = "select [towho],[sendtime],[msgtitle],[msgtext] from [webicq] where [fromwho]=? and [sendbox]=? order by [sendtime] desc";
				objda.SelectCommand.Parameters.Add(new OleDbParameter("fromwho", OleDbType.VarWChar,20,"fromwho"));
				objda.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
				objda.SelectCommand.Parameters["fromwho"].Value=info.UserName;
				objda.SelectCommand.Parameters["sendbox"].Value=true;
			}
			else
			{
				objda.SelectCommand.CommandText = "select [fromwho],[sendtime],[msgtitle],[msgtext] from [webicq] where [towho]=? and [sendbox]=? order by [sendtime] desc";
				objda.SelectCommand.Parameters.Add(new OleDbParameter("towho", OleDbType.VarWChar,20,"towho"));
				objda.SelectCommand.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
				objda.SelectCommand.Parameters["towho"].Value=info.UserName;
				objda.SelectCommand.Parameters["sendbox"].Value=false;
			}
			objda.Fill(objds,"webicq");
			objda.Dispose();
			oleconn.Close();
			oleconn.Dispose();

			string outputstr;
			// Times are shifted by info.TimeSpan hours. For example, a TimeSpan of 8 turns 10:00
			// into 18:00.
			outputstr=@var.ng_boardname+"中"+info.UserName+"的短信息"+boxname+"导出内容\n(导出时间："+System.DateTime.Now.AddHours(info.TimeSpan)+")\n----------------------------------------\n\n";
			if(isoutbox)
			{
				foreach(DataRow dr in objds.Tables["webicq"].Rows)
				{
					outputstr=outputstr+"[收件对象]："+dr["towho"]+"\n[发送时间]："+((DateTime)dr["sendtime"]).AddHours(info.TimeSpan)+"\n[短信标题]："+dr["msgtitle"]+"\n[短信内容]："+dr["msgtext"]+"\n\n";
				}
			}
			else
			{
				foreach(DataRow dr in objds.Tables["webicq"].Rows)
				{
					outputstr=outputstr+"[发件对象]："+dr["fromwho"]+"\n[接收时间]："+((DateTime)dr["sendtime"]).AddHours(info.TimeSpan)+"\n[短信标题]："+dr["msgtitle"]+"\n[短信内容]："+dr["msgtext"]+"\n\n";
				}
			}
			outputstr=outputstr+"\n本站全体管理人员向您问好\n----------------------------\nNowBoard 由aspxer.example荣誉出品\n官方论坛:http://www.NowBoard.example";

			Table1.Visible=false;
			Table2.Visible=false;
			Table3.Visible=true;
			outputmsg.Text=outputstr;
		}

		/// <summary>
		/// Always acts on the inbox (sendbox false), whichever box is shown. An empty inbox gives 0
		/// affected rows and leads to the error page.
		/// </summary>
		private void doall3_Click(object sender, System.EventArgs e)
		{
			OleDbConnection oleconn=new OleDbConnection(@var.ng_conn);
			oleconn.Open();
			OleDbCommand olecmd=new OleDbCommand();
			olecmd.Connection=oleconn;
			// OleDb binds ? markers by position, so parameters must be added in the order readed,
			// towho, sendbox.
			olecmd.CommandText="update [webicq] set [readed]=? where [towho]=? and [sendbox]=?";
			olecmd.Parameters.Add(new OleDbParameter("readed",OleDbType.Boolean, 2, "readed"));
			olecmd.Parameters.Add(new OleDbParameter("towho", OleDbType.VarWChar,20,"towho"));
			olecmd.Parameters.Add(new OleDbParameter("sendbox",OleDbType.Boolean, 2, "sendbox"));
			olecmd.Parameters["readed"].Value=true;
			olecmd.Parameters["towho"].Value=info.UserName;
			olecmd.Parameters["sendbox"].Value=false;
				
			int res=olecmd.ExecuteNonQuery();
			if(res==0)
			{
				oleconn.Close();
				oleconn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=标记短消息&msg=没有标记任何短消息为已读");
			}
			oleconn.Close();
			oleconn.Dispose();

			Table1.Visible=false;
			Table2.Visible=true;
			msg.Text="成功标记了所有的短消息为已读";
		}
	}
}
