using System;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace bbs
{
	public class Ratings : Page
	{
		protected Literal iecss;
		protected Literal ietitle;
		protected Label editname;
		protected DropDownList newrating;
		protected TextBox whydo;
		protected Table Table1;
		protected Button send;
		protected Table Table2;
		protected Label msg;

		private string username;
		private @var.UserInfo info;		

		private void Page_Load(object sender, EventArgs e)
		{
			if (Session["Board"]==null)
			{
				// Server.Transfer ends the current request, so none of the code after these guards
				// runs when they fire.
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=您必须先登录才能查看短消息");
			}
			info=(@var.UserInfo)Session["Board"];
			username=Request.QueryString["name"];
			if (username==null || username=="")
			{
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=必须指定操作对象");
			}
			inc MyInc=new inc();
			// Commas around both the list and the name make only a whole entry match. For example,
			// "tom,anna" becomes ",tom,anna,", so "ann" does not match.
			if(("," + @var.list_tz.ToLower() + ",").IndexOf("," + info.UserName.ToLower() + ",") == -1 && MyInc.getheadgrade(username) > 2)
			{
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=总版主不能管理版主以上级别的用户");
			}
			//载入皮肤设定
			string sSkinFolder=@var.ng_defaultskin;
			iecss.Text="<link href=\"skin/" + Server.UrlEncode(sSkinFolder) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=@var.ng_boardname;
			// Only the first load fills the form, so a postback keeps the chosen value.
			if (! Page.IsPostBack)
			{
				Table2.Visible=false;
				OleDbConnection conn=new OleDbConnection(@var.ng_conn);
				conn.Open();
				OleDbCommand sqlcom=new OleDbCommand("select [username],[rating] from [ng_user] where [username]=?",conn);
				sqlcom.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				sqlcom.Parameters["username"].Value=username;
				OleDbDataReader dr=sqlcom.ExecuteReader();
				if (! dr.Read())
				{
					dr.Close();
					conn.Close();conn.Dispose();
					Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=用户名未找到");
				}
				MyInc.SetSelected(newrating, dr["rating"].ToString(), true);
				editname.Text=dr["username"].ToString();
				dr.Close();
				conn.Close();conn.Dispose();
			}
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
			this.send.Click += new System.EventHandler(this.send_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void send_Click(object sender, EventArgs e)
		{
			int rate=int.Parse(newrating.SelectedItem.Value);
			if (rate > 5 || rate < -5)
			{
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=新指定的威望值超出合法范围");
			}
			string tonowrate;
			// Positive values get an explicit sign and the rest keep their own: 3 becomes "+3", -2
			// stays "-2", 0 stays "0".
			if (rate <= 0)
			{
				tonowrate=rate.ToString();
			}
			else
			{
				tonowrate="+" + rate;
			}
			string svwhydo=whydo.Text.Trim();
			if (svwhydo=="")
			{
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=必须指定操作原因");
			}
			OleDbConnection conn=new OleDbConnection(@var.ng_conn);
			conn.Open();
			OleDbCommand sqlcom=new OleDbCommand("select [username],[rating] from [ng_user] where [username]=?", conn);
			sqlcom.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			sqlcom.Parameters["username"].Value=username;
			OleDbDataReader dr=sqlcom.ExecuteReader();
			if (! dr.Read())
			{
				dr.Close();
				conn.Close();conn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=用户名未找到");
			}
			int torate=(int) dr["rating"];
			// The stored spelling of the name replaces the query-string value, so the update and
			// the log use it.
			username=dr["username"].ToString();
			dr.Close();
			// An unchanged rating is rejected before any update or log entry.
			if (torate==rate)
			{
				conn.Close();conn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=并没有更改此用户的威望值");
			}
			string fromrate;
			if (torate<=0)
			{
				fromrate=torate.ToString();
			}
			else
			{
				fromrate="+" + torate;
			}
			// OleDb parameters are positional, so the old one must be cleared before the command
			// is reused.
			sqlcom.Parameters.Clear();
			// rate is an int already held to -5..5, so it is put straight into the SQL text.
			sqlcom.CommandText="update [ng_user] set [rating]=" + rate + " where [username]=?";
			sqlcom.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			sqlcom.Parameters["username"].Value=username;			
			if (sqlcom.ExecuteNonQuery()!=1)
			{
				conn.Close();conn.Dispose();
				Server.Transfer("Errors.aspx?p=false&v=威望管理&msg=用户名未找到");
			}
			conn.Close();conn.Dispose();
			// Locking on one shared object keeps requests in this process from interleaving the
			// read, append and rewrite of the log file.
			lock(typeof(@var))
			{
				DataSet ds=new DataSet("Board");
				ds.ReadXmlSchema( @var.ng_apppath + @"images\xml\systemlog\rating.xsd");
				ds.ReadXml(@var.ng_apppath + @"images\xml\systemlog\rating.config");
				DataRow dr1=ds.Tables["log"].NewRow();
				dr1.BeginEdit();
				dr1["manager"]=info.UserName;
				dr1["towho"]=username;
				dr1["demo"]=fromrate+"→"+tonowrate;
				dr1["whydo"]=svwhydo;
				dr1["dotime"]=DateTime.Now;
				dr1["ip"]=Request.UserHostAddress;
				dr1.EndEdit();
				ds.Tables["log"].Rows.Add(dr1);
				ds.WriteXml(@var.ng_apppath + @"images\xml\systemlog\rating.config",XmlWriteMode.WriteSchema);
				ds.Dispose();
			}
			Table1.Visible=false;
			Table2.Visible=true;
			msg.Text="已经成功将用户<b>" + username + "</b>的威望更新为 " +tonowrate;
		}
	}
}
