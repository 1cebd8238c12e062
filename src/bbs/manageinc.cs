namespace bbs
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Data.OleDb;
	using System.Text;
	using System.Web;

	/// <summary>
	/// 后台管理的公用函数：检查管理员、记录管理日志、重新读取版块
	/// </summary>
	public class manageinc
	{
		//Session["NGAdmin"] 由 NGService.AdminLogin 写入(总版主以上)；needtz 时只允许管理员(坛主)
		public void CheckUser(bool needtz)
		{
			// Server.Transfer ends the current request, so nothing after a failed check runs.
			HttpContext c=HttpContext.Current;
			string admin=c.Session["NGAdmin"] as string;
			if(admin==null)
			{
				c.Server.Transfer("Info.aspx?v=err&msg=您还没有登录后台管理，或者登录已经超时，请从论坛页首的“管理”重新登录");
			}
			else if(needtz && new inc().getheadgrade(admin)!=4)
			{
				c.Server.Transfer("Info.aspx?v=err&msg=只有论坛管理员才能使用此功能");
			}
		}

		//后台管理日志 images\xml\systemlog\admindo.config
		public void AddLog_Manage(string text)
		{
			HttpContext c=HttpContext.Current;
			// The username is read from the same session key that CheckUser tests.
			inc.AddLog("admindo",new string[]{"username","demo","dotime","ip"},new object[]{c.Session["NGAdmin"],text,DateTime.Now,c.Request.UserHostAddress});
		}

		//从 ng_board、ng_cat 重新读取全部版块和分类
		public void GlobalForum(OleDbConnection conn)
		{
			Hashtable list=new Hashtable(),vars=new Hashtable(),cats=new Hashtable();
			ArrayList turn=new ArrayList(),catturn=new ArrayList();
			StringBuilder jump=new StringBuilder();
			string bz="",rz="",kind=null;
			int tnum=0,bnum=0;
			// Fill sorts by ng_bbsby, so boards of one category arrive together. The jump list
			// adds a category header only when KindBy changes, so it depends on this order.
			foreach(DataRow r in Fill(conn,"ng_board").Rows)
			{
				int id=Convert.ToInt32(r["id"]);
				var.BoardInfo bi=ReadBoardInfo(r);
				// A board gets its own entry in vars only when NewVar is set. Readers fall back to
				// var.systemvar otherwise.
				var.BoardVar bv=var.systemvar;
				if(bi.NewVar)
				{
					bv=inc.ReadBoardVar(r,"ng_");
					vars[id]=bv;
				}
				inc.ReadCounts(bi,id,conn,bv.TopicPageSize);
				tnum+=bi.Topic_T;
				bnum+=bi.Topic_B;
				OleDbDataReader dr=new OleDbCommand("select top 1 [notetitle],[notetime] from [ng_note] where [forum]="+id+" order by [notetime] desc",conn).ExecuteReader();
				if(dr.Read())
				{
					bi.RadioMsg="<a target=\"_blank\" href=\"Notices.aspx?forum="+id+"\"><b>"+HttpUtility.HtmlEncode(new inc().CutString(dr["notetitle"].ToString(),25,21)).Replace(" ","&nbsp;")+"</b></a>";
					bi.RadioMsgTime=(DateTime)dr["notetime"];
				}
				// Closed before the next query runs on the same connection.
				dr.Close();
				list[id]=bi;
				turn.Add(id);
				if(bi.KindBy!=kind)
				{
					kind=bi.KindBy;
					jump.Append("<option value=\"\">╋"+bi.BBSName+"</option>");
				}
				jump.Append("<option value=\""+id+"\">&nbsp;&nbsp;├"+bi.BoardName+"</option>");
				bz=AddNames(bz,bi.Manager);
				rz=AddNames(rz,bi.RightUser);
			}
			foreach(DataRow r in Fill(conn,"ng_cat").Rows)
			{
				int id=Convert.ToInt32(r["id"]);
				cats[id]=ReadBoardInfo(r);
				catturn.Add(id);
			}
			OleDbCommand comm=new OleDbCommand("select count(id) from [ng_user]",conn);
			int regnum=(int)comm.ExecuteScalar();
			comm.CommandText="select top 1 [username] from [ng_user] order by [joineddate] desc";
			// ExecuteScalar returns null when ng_user has no rows, so lastuser becomes "".
			string lastuser=(comm.ExecuteScalar() ?? "").ToString();
			// Everything is built in locals first, so the queries run outside the lock and all
			// fields are replaced together.
			lock(typeof(var))
			{
				var.ng_regusernum=regnum;
				var.ng_lastreguser=lastuser;
				var.ng_topic_tnum=tnum;
				var.ng_topic_bnum=bnum;
				var.ng_boardlist=list;
				var.ng_boardvar=vars;
				var.ng_boardturn=turn;
				var.ng_catlist=cats;
				var.ng_catturn=catturn;
				var.ng_jumpforum=jump.ToString();
				var.list_bz=bz;
				var.list_rz=rz;
			}
		}

		/// <summary>
		/// Both ng_board and ng_cat must have ng_bbsby and ng_boardby columns.
		/// </summary>
		private static DataTable Fill(OleDbConnection conn,string table)
		{
			DataSet ds=new DataSet();
			OleDbDataAdapter da=new OleDbDataAdapter();
			da.SelectCommand=new OleDbCommand("select * from ["+table+"] order by [ng_bbsby],[ng_boardby]",conn);
			da.Fill(ds,table);
			da.Dispose();
			return ds.Tables[table];
		}

		private static var.BoardInfo ReadBoardInfo(DataRow r)
		{
			var.BoardInfo bi=new var.BoardInfo();
			bi.BoardName=r["ng_boardname"].ToString();
			bi.BBSName=r["ng_bbsname"].ToString();
			bi.KindBy=r["ng_bbsby"].ToString();
			bi.BoardType=r["ng_boardtype"].ToString();
			bi.Manager=r["ng_manager"].ToString();
			bi.RightUser=r["ng_chkuser"].ToString();
			bi.PassWord=r["userpassword"].ToString();
			bi.Skin=r["ng_skin"].ToString();
			bi.Logo=r["ng_logo"].ToString();
			bi.Ads_Header=r["ng_ads_header"].ToString();
			bi.Ads_Footer=r["ng_ads_footer"].ToString();
			bi.IndexIMG=r["ng_icon"].ToString();
			bi.Memo=r["ng_intro"].ToString();
			// ng_newvar must not be null, because Convert.ToBoolean throws on DBNull.
			bi.NewVar=Convert.ToBoolean(r["ng_newvar"]);
			return bi;
		}

		//把逗号分隔的名单并入 list，不重复
		private static string AddNames(string list,string names)
		{
			// Entries are trimmed, and blank entries are skipped. For example, AddNames("a", " b,
			// ,a") gives "a,b".
			foreach(string s in names.Split(','))
			{
				string n=s.Trim();
				if(n!="" && !inc.InList(list,n)) list+=(list==""?"":",")+n;
			}
			return list;
		}
	}
}
