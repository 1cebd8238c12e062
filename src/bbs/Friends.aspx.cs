namespace bbs
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	
	public class Friends : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected System.Web.UI.WebControls.Table Table1;
		private var.UserInfo info;
		inc bic=new inc();
		protected Header myheader;
		protected Footer myfooter;
		int timespan;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (Session["Board"]==null)
			{
				{
					Server.Transfer("Errors.aspx?p=false&v=查看好友列表&msg=您必须先登录才能查看好友列表");	
				}
				myheader.user="访客";
				timespan=var.ng_timespan;
			}
			else
			{
				info=(var.UserInfo)Session["Board"];
				myheader.user=info.UserName;
				timespan=info.TimeSpan;
				bic.OnlineUp(false,info.UserName,"查看我的好友",-1,"论坛首页");
			}
			string skin=var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(skin)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=var.ng_boardname;
			myheader.info="<a href=\"Friends.aspx\" class=\"i_pluscolor\">我的好友</a>";
			myheader.logourl=var.ng_logo;
			myheader.ads=var.ng_ads_header;
			myfooter.ads=var.ng_ads_footer;
            OleDbConnection BBSConn=new OleDbConnection(var.ng_conn);
			BBSConn.Open();
			OleDbCommand Comm=new OleDbCommand();
			Comm.Connection=BBSConn;
			Comm.CommandText="select [friendlist] from [ng_user] where [username]=?";
			Comm.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			Comm.Parameters["username"].Value=info.UserName;
			OleDbDataReader dr=Comm.ExecuteReader();
			if (!dr.Read())
			{
				dr.Close();
				BBSConn.Close();
				BBSConn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=查看好友列表&msg=无法在数据库中找到您的用户名");	
			}
			string friendlist=dr["friendlist"].ToString();
			string action=Request.QueryString["action"];
			if (action=="delete")
			{
				dr.Close();
				string name=Request.QueryString["name"];
				if (name==null || name=="")
				{
					BBSConn.Close();
					BBSConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=删除好友&msg=请指定要删除的用户名");
				}
				name=name.Replace("'","").Replace(",","");
				friendlist=","+friendlist+",";
				if (friendlist.IndexOf(","+name+",")==-1)
				{
					BBSConn.Close();
					BBSConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=删除好友&msg=您的好友名单中并没有此人");
				}
				friendlist=friendlist.Replace(","+name+",",",");
				if (friendlist==",")
				{
					friendlist="";
				}
				else
				{
					friendlist=friendlist.Substring(1,friendlist.Length-2);
				}
				Comm.Parameters.Clear();
				Comm.CommandText="update [ng_user] set [friendlist]=? where [username]=?";
				Comm.Parameters.Add(new OleDbParameter("friendlist",OleDbType.VarWChar,0,"friendlist"));
				Comm.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				Comm.Parameters["friendlist"].Value=friendlist;
				Comm.Parameters["username"].Value=info.UserName;
				Comm.ExecuteNonQuery();
			}
			else if (action=="add")
			{
				dr.Close();
				string name=Request.QueryString["name"];
				if (name==null || name=="")
				{
					BBSConn.Close();
					BBSConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=添加好友&msg=请指定要添加的用户名");
				}
				name=name.Replace("'","").Replace(",","").ToLower();
				if (name==info.UserName.ToLower())
				{
					BBSConn.Close();
					BBSConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=添加好友&msg=不能添加自己为好友");
				}
				if (friendlist=="")
				{
					friendlist="$add$";
				}
				else if (("," + friendlist.ToLower() + ",").IndexOf("," + name + ",") != -1)
				{
					BBSConn.Close();
					BBSConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=添加好友&msg=您的好友名单中已有此人");
				}
				else
				{
					friendlist+=",$add$";
				}
				Comm.Parameters.Clear();
				Comm.CommandText="select [username] from [ng_user] where [username]=?";
				Comm.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				Comm.Parameters["username"].Value=name;
					
				dr=Comm.ExecuteReader();
				if (!dr.Read())
				{
					dr.Close();
					BBSConn.Close();
					BBSConn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=添加好友&msg=您所添加的用户并不存在");
				}
				friendlist=friendlist.Replace("$add$",dr["username"].ToString());
				dr.Close();
				Comm.Parameters.Clear();
				Comm.CommandText="update [ng_user] set [friendlist]=? where [username]=?";
				Comm.Parameters.Add(new OleDbParameter("friendlist",OleDbType.VarWChar,0,"friendlist"));
				Comm.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				Comm.Parameters["friendlist"].Value=friendlist;
				Comm.Parameters["username"].Value=info.UserName;
					
				Comm.ExecuteNonQuery();
			}
			else
			{
				dr.Close();
			}
			if (friendlist!=null && friendlist!="")
			{
				string[] names=friendlist.Split(',');
				string inlist="";
				Comm.Parameters.Clear();
				for (int n=0;n<names.Length;n++)
				{
					inlist+=(n==0?"?":",?");
					Comm.Parameters.Add(new OleDbParameter("name"+n,OleDbType.VarWChar,0,"username"));
					Comm.Parameters["name"+n].Value=names[n];
				}
				Comm.CommandText="select [username],[email],[icqnumber],[oicqnumber],[homepage],[showemail] from [ng_user] where [username] in ("+inlist+")";
				dr=Comm.ExecuteReader();
				while (dr.Read())
				{
					string f_name=dr["username"].ToString();
					TableRow myrow=new TableRow();
					myrow.CssClass="i_all_color1";
					TableCell[] mycell;
					mycell=new TableCell[8];
					mycell[0]=new TableCell();
					mycell[0].Height=30;
					mycell[0].HorizontalAlign=HorizontalAlign.Center;
					if (var.ng_onlinelist.Contains(f_name))
					{
						mycell[0].Text="<span ipop=\"该用户目前在线\" class=\"i_isonline_true\"></span>";
					}
					else
					{
						mycell[0].Text="<span ipop=\"该用户目前不在线\" class=\"i_isonline_false\"></span>";
					}
					myrow.Cells.Add(mycell[0]);
					mycell[1]=new TableCell();
					mycell[1].Text="<a href=\"UserInfo.aspx?name=" + Server.UrlEncode(f_name) + "\" target=\"_blank\">" + Server.HtmlEncode(f_name) + "</a>";
					myrow.Cells.Add(mycell[1]);
					mycell[2]=new TableCell();
					mycell[2].HorizontalAlign=HorizontalAlign.Center;
					mycell[2].Text="<a class=\"i_message\" href=\"javascript:sendmsg('" + f_name + "')\"></a>";
					myrow.Cells.Add(mycell[2]);
					mycell[3]=new TableCell();
					mycell[3].HorizontalAlign=HorizontalAlign.Center;
					int sw=(int)dr["showemail"];
					if (sw==1)
					{
						mycell[3].Text="保密";
					}
					else if (sw==0)
					{
						mycell[3].Text="<a ipop=\"电子邮件地址\" href=\"mailto:"+Server.HtmlEncode(dr["email"].ToString())+"\" class=\"i_email\"></a>";
					}
					else
					{
						mycell[3].Text="<a ipop=\"MSN 用户名\" href=\"mailto:" + Server.HtmlEncode(dr["email"].ToString()) + "\" class=\"i_msn\"></a>";
					}
					myrow.Cells.Add(mycell[3]);
					mycell[4]=new TableCell();
					mycell[4].HorizontalAlign=HorizontalAlign.Center;
					if (dr["icqnumber"].ToString()!="")
					{
						mycell[4].Text="<a class=\"i_icq\" href=\"javascript:q('"+dr["icqnumber"]+"')\"></a>";
					}
					else
					{
						mycell[4].Text="没有";
					}
					myrow.Cells.Add(mycell[4]);
					mycell[5]=new TableCell();
					mycell[5].HorizontalAlign=HorizontalAlign.Center;
					if (dr["oicqnumber"].ToString()!="")
					{
						mycell[5].Text="<a class=\"i_oicq\" target=\"_blank\" href=\"http://search.tencent.com/cgi-bin/friend/user_show_info?ln="+dr["oicqnumber"]+"\"></a>";
					}
					else
					{
						mycell[5].Text="没有";
					}
					myrow.Cells.Add(mycell[5]);
					mycell[6]=new TableCell();
					string homepage=dr["homepage"].ToString();
					mycell[6].HorizontalAlign=HorizontalAlign.Center;
					if (homepage!="")
					{
						mycell[6].Text="<a class=\"i_homepage\" target=\"_blank\" href=\""+Server.HtmlEncode(homepage)+"\"></a>";
					}
					else
					{
						mycell[6].Text="没有";
					}
					myrow.Cells.Add(mycell[6]);
					mycell[7]=new TableCell();
					mycell[7].HorizontalAlign=HorizontalAlign.Center;
					mycell[7].Text="<a href=\"Friends.aspx?action=delete&name="+f_name+"\">删除</a>";
					myrow.Cells.Add(mycell[7]);
					Table1.Rows.AddAt(2,myrow);
				}
				dr.Close();
			}
			else
			{
				dr.Close();
				TableRow myrow=new TableRow();
				myrow.CssClass="i_all_color1";
				TableCell mycell=new TableCell();
				mycell.ColumnSpan=8;
				mycell.Height=30;
				mycell.HorizontalAlign=HorizontalAlign.Center;
				mycell.Text="您还没有任何好友";
				myrow.Cells.Add(mycell);
				Table1.Rows.AddAt(2,myrow);
			}

			BBSConn.Close();
			BBSConn.Dispose();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
