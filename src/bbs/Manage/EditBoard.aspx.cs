using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data.OleDb;

namespace bbs.Manage
{
	/// <summary>
	/// EditBoard 的摘要说明。
	/// </summary>
	public class EditBoard : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox cataname;
		protected System.Web.UI.WebControls.TextBox cataid;
		protected System.Web.UI.WebControls.Button editok;

		private string r_cataid;
		private string r_cataname;
		private manageinc bmm = new manageinc();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			bmm.CheckUser(false);

			// Parsing to int and back means only a number is concatenated into the SQL below. A
			// missing or non-numeric value throws.
			r_cataid = int.Parse(Request.QueryString["cataid"]).ToString();
			r_cataname = Request.QueryString["cataname"];

			if(!IsPostBack){
				cataid.Text = r_cataid;
				cataid.Enabled = false;
				cataname.Text = r_cataname;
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
			this.editok.Click += new System.EventHandler(this.editok_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void editok_Click(object sender, System.EventArgs e)
		{
			string r_new = cataname.Text;
			if (r_new.Trim()=="") {
				Server.Transfer("Info.aspx?v=err&msg=新分类名称必须填写");
			}
			// The comparison is exact and untrimmed, against the name from the query string.
			if (r_new == r_cataname) {
				Server.Transfer("Info.aspx?v=err&msg=新分类名称和旧分类名称相同，无须更改");
			}

			OleDbConnection conn = new OleDbConnection( var.ng_conn );
			conn.Open();
			// Matching the old name too means no row changes if another admin renamed it first,
			// and the count check reports that. Placeholders bind by position: the new name, then
			// the old one.
			OleDbCommand cmd = new OleDbCommand("update [ng_board] set [ng_bbsname]=? where [ng_bbsby]="+r_cataid+" and [ng_bbsname]=?",conn);
			cmd.Parameters.Add(new OleDbParameter("ng_bbsname1",OleDbType.VarWChar,50,"ng_bbsname1"));
			cmd.Parameters.Add(new OleDbParameter("ng_bbsname2",OleDbType.VarWChar,50,"ng_bbsname2"));
			cmd.Parameters["ng_bbsname1"].Value = r_new;
			cmd.Parameters["ng_bbsname2"].Value = r_cataname;
			if( cmd.ExecuteNonQuery() < 1 ){
				conn.Close();
				conn.Dispose();
				Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
			}
			// This uses the open connection, so it runs before the close.
			bmm.GlobalForum(conn);
			conn.Close();
			conn.Dispose();

			bmm.AddLog_Manage("将分类(<font class=\"plus\">" + r_cataname + "</font>)更名为(<font class=\"plus\">" + r_new + "</font>)");
			Server.Transfer("Info.aspx?msg=已经成功更新了分类名称");
		}
	}
}
