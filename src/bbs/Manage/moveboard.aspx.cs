using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using bbs;

namespace bbs.Manage
{
	/// <summary>
	/// MoveBoard 的摘要说明。
	/// </summary>
	public class MoveBoard : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList newcataname;
		protected System.Web.UI.WebControls.TextBox forumname;
		protected System.Web.UI.WebControls.DropDownList oldcataname;
		protected System.Web.UI.WebControls.Button editok;

		// Form控件变量定义
		private int forum;
		private string cname;
		private string cid;
		private string fname;
		manageinc bmm = new manageinc();
		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			bmm.CheckUser(false);
			forum = int.Parse(Request.QueryString["forum"]);
			@var.BoardInfo Data;
			Data = (@var.BoardInfo)@var.ng_boardlist[forum];
			cid = Data.KindBy;
			cname = Data.BBSName;
			fname = Data.BoardName;
			if(!Page.IsPostBack)
			{
				forumname.Text = fname;
				forumname.Enabled = false;
				oldcataname.Items.Add(Data.BBSName);
				oldcataname.Enabled = false;
				string tid = "";
				foreach(int i in @var.ng_boardturn)
				{
					Data = (@var.BoardInfo)@var.ng_boardlist[i];
					if (Data.KindBy != tid)
					{
						tid = Data.KindBy;    
						if(cid != tid)
						{
							newcataname.Items.Add( new ListItem(Data.BBSName,tid));
						}
					}
				}
			}	
		}
		#region WebForm 设计器生成的代码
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
			string tid = newcataname.SelectedItem.Value;
			if(tid == "")
			{
				Server.Transfer("Info.aspx?v=err&msg=请选择一个分类");
			}
			string tname = newcataname.SelectedItem.Text;
			if(tid == cid || tname==cname)
			{
				Server.Transfer ("Info.aspx?v=err&msg=并没有转移到其他分类");
			}
			OleDbConnection myconn = new OleDbConnection(@var.ng_conn);
			myconn.Open();
			OleDbCommand mycomm = new OleDbCommand("select top 1 [ng_boardby] from [ng_board] where [ng_bbsby]="+int.Parse(tid)+" and [ng_bbsname]=? order by [ng_boardby] desc", myconn);
			mycomm.Parameters.Add(new OleDbParameter("ng_bbsname", OleDbType.VarWChar,50,"ng_bbsname"));
			mycomm.Parameters["ng_bbsname"].Value = tname;
			int tby = (int)mycomm.ExecuteScalar();
			mycomm.Parameters.Clear();
			mycomm.CommandText = "select [ng_boardby] from [ng_board] where [id]=" + forum;
			int tboardby = (int)mycomm.ExecuteScalar();
			mycomm.CommandText = "update [ng_board] set [ng_bbsby]=" + int.Parse(tid) + ",[ng_bbsname]=?,[ng_boardby]=" + (tby + 1) + " where [id]=" + forum;
			mycomm.Parameters.Add(new OleDbParameter("ng_bbsname", OleDbType.VarWChar,50,"ng_bbsname"));
			mycomm.Parameters["ng_bbsname"].Value = tname;
			if(mycomm.ExecuteNonQuery() != 1)
			{
				myconn.Close();
				myconn.Dispose();
				Server.Transfer ("Info.aspx?v=err&msg=更新数据库发生错误");
			}
			mycomm.Parameters.Clear();
			mycomm.CommandText = "update [ng_board] set [ng_boardby]=[ng_boardby]-1 where [ng_bbsby]=" + int.Parse(cid) + " and [ng_bbsname]=? and [ng_boardby]>" + tboardby;
			mycomm.Parameters.Add(new OleDbParameter("ng_bbsname", OleDbType.VarWChar,50,"ng_bbsname"));
			mycomm.Parameters["ng_bbsname"].Value = cname;
			mycomm.ExecuteNonQuery();
			
			bmm.GlobalForum(myconn);
			myconn.Close();
			myconn.Dispose();
			bmm.AddLog_Manage("将论坛(<font class=\"plus\">"+fname+"</font>)从分类(<font class=\"plus\">"+cname+"</font>)移动到分类(<font class=\"plus\">"+tname+"</font>)");
			Server.Transfer ("Info.aspx?msg=论坛已经成功移动");
		}
	}
}
