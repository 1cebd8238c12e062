using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs.Manage
{
	/// <summary>
	/// EditAdmin 的摘要说明。
	/// </summary>
	public class EditAdmin : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button editok;
		protected System.Web.UI.HtmlControls.HtmlInputHidden disnew;
		protected System.Web.UI.HtmlControls.HtmlInputHidden disall;
		protected System.Web.UI.HtmlControls.HtmlInputHidden zbz;
		protected System.Web.UI.HtmlControls.HtmlInputHidden tz;
	
		private manageinc bmm = new manageinc();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			bmm.CheckUser(true);

			// The fields are filled only on first load, so a postback keeps the values the admin
			// edited.
			if(!IsPostBack){
				disnew.Value=var.list_disnew;
				disall.Value=var.list_disall;
				tz.Value=var.list_tz;
				zbz.Value=var.list_zbz;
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
			// Each half reads, edits and rewrites Configs.config. The second half re-reads the
			// file, so it keeps the first half's changes.
			string disnew = (this.disnew.Value).Trim();
			string disall = (this.disall.Value).Trim();
			System.Data.DataSet ds0 = new System.Data.DataSet("Board");
			ds0.ReadXmlSchema(var.ng_apppath + "images\\xml\\Configs.xsd");
			ds0.ReadXml(var.ng_apppath + "images\\xml\\Configs.config");
			// This expects the single config row at index 0.
			System.Data.DataRow dr0 = ds0.Tables["config"].Rows[0];
			dr0.BeginEdit();
			dr0["postdisnew"] = disnew;
			dr0["postdisall"] = disall;
			dr0.EndEdit();
			// IgnoreSchema writes data only. The schema stays in Configs.xsd.
			ds0.WriteXml(var.ng_apppath + "images\\xml\\Configs.config",System.Data.XmlWriteMode.IgnoreSchema);
			ds0.Dispose();
			// The in-memory copy is updated only after the file write has returned.
			lock(typeof(var)){
				var.list_disnew = disnew;
				var.list_disall = disall;
			}
			bmm.AddLog_Manage("更改受限用户列表");

			string tz = (this.tz.Value).Trim();
			string zbz = (this.zbz.Value).Trim();
			System.Data.DataSet ds1 = new System.Data.DataSet("Board");
			ds1.ReadXmlSchema(var.ng_apppath + "images\\xml\\Configs.xsd");
			ds1.ReadXml(var.ng_apppath + "images\\xml\\Configs.config");
			System.Data.DataRow dr1 = ds1.Tables["config"].Rows[0];
			dr1.BeginEdit();
			dr1["zbz"] = zbz;
			dr1["tz"] = tz;
			dr1.EndEdit();
			ds1.WriteXml(var.ng_apppath + "images\\xml\\Configs.config",System.Data.XmlWriteMode.IgnoreSchema);
			ds1.Dispose();
			lock(typeof(var)){
				var.list_tz = tz;
				var.list_zbz = zbz;
			}
			bmm.AddLog_Manage("更改高层管理员");

			Server.Transfer("Info.aspx?msg=操作成功");
		}
	}
}
