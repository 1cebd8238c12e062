namespace bbs
{
	using System;
	using System.IO;
	using System.Web;
	using System.Data.OleDb;

	/// <summary>
	/// 程序启动时读入论坛的全部设置，与管理页面修改后的读取相同
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		protected void Application_Start(Object sender, EventArgs e)
		{
			//数据库与路径
			var.ng_apppath=Server.MapPath("~/").TrimEnd('/','\\')+"\\";
			var.ng_conn="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+var.ng_apppath+"database\\ng.mdb";
			// Jet is the backend, so pages use the Jet forms for DateDiff units and boolean
			// literals.
			var.IsSQLServer=false;
			Application["ConnectStrings"]="Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+var.ng_apppath+"guestbook\\database\\pos.mdb";

			//XML 设置
			inc bic=new inc();
			bic.GetConfigs();
			bic.GetRegConfig();
			bic.GetUserValue();
			bic.GetGradeInfo();

			//版块、联盟、统计
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			// The connection is closed even if loading fails.
			try
			{
				new manageinc().GlobalForum(conn);
				var.ng_lmforum=bic.GetLMForum(conn);
				// Forum -1 holds site-wide notices; only the newest one is kept.
				OleDbCommand comm=new OleDbCommand("select top 1 [notetitle],[notetime] from [ng_note] where [forum]=-1 order by [notetime] desc",conn);
				OleDbDataReader dr=comm.ExecuteReader();
				if (dr.Read())
				{
					var.ng_RadioMsg="<a target=\"_blank\" href=\"Notices.aspx\"><b>"+Server.HtmlEncode(bic.CutString(dr["notetitle"].ToString(),25,21)).Replace(" ","&nbsp;")+"</b></a>";
					var.ng_RadioMsgTime=(DateTime)dr["notetime"];
				}
				dr.Close();
			}
			finally
			{
				conn.Close();
			}

			//皮肤、心情图标、表情、附件图标
			foreach(DirectoryInfo d in new DirectoryInfo(var.ng_apppath+"skin").GetDirectories())
			{
				// Board skins are accepted only if a folder with that name exists here.
				var.ng_skins.Add(d.Name);
			}
			foreach(FileInfo f in new DirectoryInfo(var.ng_apppath+"images\\posticons").GetFiles())
			{
				var.ng_smilielist.Add(f.Name);
			}
			foreach(FileInfo f in new DirectoryInfo(var.ng_apppath+"images\\emot").GetFiles("*.gif"))
			{
				var.ng_emotelist.Add(Path.GetFileNameWithoutExtension(f.Name));
			}
			foreach(FileInfo f in new DirectoryInfo(var.ng_apppath+"images\\icon").GetFiles("*.gif"))
			{
				// Each name is lowercased and followed by a comma, the form getfileico searches
				// for.
				var.ng_findicon+=Path.GetFileNameWithoutExtension(f.Name).ToLower()+",";
			}

			//上传头像的文件夹 (注册、修改资料)
			Directory.CreateDirectory(var.ng_apppath+var.ng_upico);
		}

		//保存了登录信息 (ng_info，其中是加密后的密码) 的用户，新会话开始时自动登录
		protected void Session_Start(Object sender, EventArgs e)
		{
			HttpCookie cookie=Request.Cookies["ng_info"];
			// Without a saved username there is no auto-login.
			if(cookie==null || cookie.Values["username"]==null)
			{
				return;
			}
			string username=HttpUtility.UrlDecode(cookie.Values["username"]);
			// A missing password becomes an empty string before comparison.
			string pwd=HttpUtility.UrlDecode(cookie.Values["password"]??"");
			inc bic=new inc();
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			try
			{
				OleDbCommand command=new OleDbCommand("select [username],[userpassword],[email],[ipaddress],[timespan],[lastread] from [ng_user] where [username]=?",conn);
				command.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				command.Parameters["username"].Value=username;
				OleDbDataReader datareader=command.ExecuteReader();
				// The session is set only when the user exists and the cookie value equals the
				// stored userpassword exactly.
				if(datareader.Read() && pwd==datareader["userpassword"].ToString())
				{
					Session["Board"]=bic.ReadUserInfo(datareader,"");
				}
				datareader.Close();
			}
			finally
			{
				conn.Close();
			}
		}
	}
}
