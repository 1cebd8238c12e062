using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;
using System.IO;

namespace bbs.Manage
{
	/// <summary>
	/// DelCat 的摘要说明。
	/// </summary>
	public class DelCat : System.Web.UI.Page
	{
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			manageinc bmm = new manageinc();
			bmm.CheckUser(false);
			// The parse and ToString leave only an integer's text in r_cataid, and a non-numeric
			// value throws before any query runs.
			string r_cataid = int.Parse(Request.QueryString["cataid"]).ToString();
			string r_cataname = Request.QueryString["cataname"];
			string r_where = "";
			OleDbConnection conn = new OleDbConnection( var.ng_conn );
			conn.Open();
			OleDbCommand cmd = new OleDbCommand("select [id] from [ng_cat] where [ng_bbsby]=" + r_cataid + " and [ng_bbsname]=?",conn);
			cmd.Parameters.Add(new OleDbParameter("ng_bbsname",OleDbType.VarWChar,50,"ng_bbsname"));
			cmd.Parameters["ng_bbsname"].Value=r_cataname;
			OleDbDataReader dr = cmd.ExecuteReader();
			while( dr.Read() ){
				r_where+=","+dr["id"];
			}
			dr.Close();
			// No rows means no category matches both the position and the name, so nothing is
			// deleted.
			if( r_where=="" ){
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
			}
			// Drops the leading comma, e.g. ",3,7" becomes "3,7".
			r_where = r_where.Substring(1);
			cmd.CommandText="delete from [ng_cat] where [id] in ("+r_where+")";
			cmd.ExecuteNonQuery();
			// Moves every later category up one position, e.g. deleting position 2 turns 3 and 4
			// into 2 and 3.
			cmd.CommandText="update [ng_cat] set [ng_bbsby]=[ng_bbsby]-1 where [ng_bbsby]>"+r_cataid;
			cmd.ExecuteNonQuery();

			// This takes the still-open connection, so it must stay before Close.
			bmm.GlobalForum(conn);

			conn.Close();
			conn.Dispose();

			bmm.AddLog_Manage("删除分类(<font class=\"plus\">"+r_cataname+"</font>)");
			Server.Transfer("Info.aspx?msg=已经成功删除了此分类以及此分类下的所有论坛和帖子");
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
