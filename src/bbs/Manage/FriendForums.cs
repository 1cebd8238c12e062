namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	///		FriendForums 的摘要说明。
	/// </summary>
	public class FriendForums : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid MyDataGrid;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.TextBox Textbox2;
		protected System.Web.UI.WebControls.TextBox Textbox3;
		protected System.Web.UI.WebControls.TextBox Textbox4;
		protected System.Web.UI.WebControls.Button addnew;

		private manageinc bmm = new manageinc();

		/// <summary>
		/// The grid is bound only on first load. Postbacks rely on view state unless a handler
		/// rebinds.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			bmm.CheckUser(false);
			if(!this.Page.IsPostBack)
			{
				databind();
			}
		}

		/// <summary>
		/// Uses a connection that is already open and belongs to the caller, who also closes it.
		/// </summary>
		private void databind(OleDbConnection MyConn)
		{
			DataSet MyDataSet = new DataSet();
			OleDbDataAdapter myAdapter = new OleDbDataAdapter();
			//定义数据集
			myAdapter.SelectCommand = new OleDbCommand("select * from [lmforum]",MyConn);
			myAdapter.Fill(MyDataSet,"lmforum");
			myAdapter.Dispose();
			MyDataGrid.DataSource = MyDataSet.Tables["lmforum"].DefaultView;
			MyDataGrid.DataBind();
		}

		/// <summary>
		/// Opens its own connection for handlers that have none open.
		/// </summary>
		private void databind()
		{
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			databind(MyConn);
			MyConn.Close();
			MyConn.Dispose();
		}
		/// <summary>
		/// Edit and Cancel rebind, because the grid renders the new EditItemIndex only after
		/// DataBind.
		/// </summary>
		protected void MyDataGrid_Edit(Object sender, DataGridCommandEventArgs e)
		{
			//使DATAGRID进入编辑状态
			MyDataGrid.EditItemIndex = e.Item.ItemIndex;
			databind();
		}

		protected void MyDataGrid_Cancel(Object sender, DataGridCommandEventArgs e)
		{
			//使DATAGRID取消编辑状态
			MyDataGrid.EditItemIndex = -1;
			databind();
		}

		/// <summary>
		/// OleDb binds ? placeholders by position, so the parameters are added in the column order
		/// of the SQL, with id last.
		/// </summary>
		protected void MyDataGrid_Update(Object sender, DataGridCommandEventArgs e)
		{
			inc ic=new inc();
			//更新DataGrid控件
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand myCom=new OleDbCommand("update [lmforum] set [forumname]=?,"
				+ "[forumurl]=?,"
				+ "[logourl]=?,"
				+ "[signature]=? where [id]=?",MyConn);
			myCom.Parameters.Add(new OleDbParameter("forumname", OleDbType.VarWChar, 50, "forumname"));
			myCom.Parameters.Add(new OleDbParameter("forumurl", OleDbType.VarWChar, 255, "forumurl"));
			myCom.Parameters.Add(new OleDbParameter("logourl", OleDbType.VarWChar, 255, "logourl"));
			myCom.Parameters.Add(new OleDbParameter("signature", OleDbType.VarWChar, 255, "signature"));
			// The key comes from DataKeys at the edited row's index, which is filled only when the
			// grid has a DataKeyField.
			myCom.Parameters.Add(new OleDbParameter("id", MyDataGrid.DataKeys[e.Item.ItemIndex]));
			// Name and signature are HTML-encoded before storage, while the two URLs are stored as
			// typed.
			myCom.Parameters["forumname"].Value = Server.HtmlEncode(((TextBox) e.Item.FindControl("e_forumname")).Text.Trim());
			myCom.Parameters["forumurl"].Value = ((TextBox) e.Item.FindControl("e_forumurl")).Text.Trim();
			myCom.Parameters["logourl"].Value = ((TextBox) e.Item.FindControl("e_logourl")).Text.Trim();
			myCom.Parameters["signature"].Value = Server.HtmlEncode(((TextBox) e.Item.FindControl("e_signature")).Text.Trim());
			myCom.ExecuteNonQuery();
			MyDataGrid.EditItemIndex = -1;
			// Rebinding reuses the still-open connection. var.ng_lmforum is then reloaded under
			// the lock on var, so readers get the whole new list at once.
			databind(MyConn);
			//锁定全局变量
			lock(typeof(var))
			{
				var.ng_lmforum=ic.GetLMForum(MyConn);
			}
			MyConn.Close();
			MyConn.Dispose();
			//记录日志
			bmm.AddLog_Manage("编辑某联盟论坛");
		}

		protected void MyDataGrid_Delete(Object sender, DataGridCommandEventArgs e)
		{
			//删除DataGrid控件
			inc ic=new inc();
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand myCom=new OleDbCommand("delete from [lmforum] where [id]=?",MyConn);
			myCom.Parameters.Add(new OleDbParameter("id", MyDataGrid.DataKeys[e.Item.ItemIndex]));
			myCom.ExecuteNonQuery();
			MyDataGrid.EditItemIndex = -1;
			databind(MyConn);
			//锁定全局变量
			lock(typeof(var))
			{
				var.ng_lmforum=ic.GetLMForum(MyConn);
			}
			MyConn.Close();
			MyConn.Dispose();
			//记录日志
			bmm.AddLog_Manage("删除一个联盟论坛");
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
			this.addnew.Click += new System.EventHandler(this.addnew_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Insert follows the same positional order as Update. Only the signature is HTML-encoded
		/// here. The text boxes are cleared only after insert, reload and log have all run.
		/// </summary>
		private void addnew_Click(object sender, System.EventArgs e)
		{
			//增加联盟论坛
			inc ic=new inc();
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand myCom=new OleDbCommand("insert into [lmforum] "
				+ "([forumname], [forumurl], [logourl], [signature]) values "
				+ "(?, ?, ?, ?)",MyConn);
			myCom.Parameters.Add(new OleDbParameter("forumname", OleDbType.VarWChar, 50, "forumname"));
			myCom.Parameters.Add(new OleDbParameter("forumurl", OleDbType.VarWChar, 255, "forumurl"));
			myCom.Parameters.Add(new OleDbParameter("logourl", OleDbType.VarWChar, 255, "logourl"));
			myCom.Parameters.Add(new OleDbParameter("signature", OleDbType.VarWChar, 255, "signature"));
			myCom.Parameters["forumname"].Value = Textbox1.Text.Trim();
			myCom.Parameters["forumurl"].Value = Textbox2.Text.Trim();
			myCom.Parameters["logourl"].Value = Textbox3.Text.Trim();
			myCom.Parameters["signature"].Value = Server.HtmlEncode(Textbox4.Text.Trim());
			myCom.ExecuteNonQuery();
			MyDataGrid.EditItemIndex = -1;
			databind(MyConn);
			//锁定全局变量
			lock(typeof(var))
			{
				var.ng_lmforum=ic.GetLMForum(MyConn);
			}
			MyConn.Close();
			MyConn.Dispose();
			//记录日志
			bmm.AddLog_Manage("增加一个联盟论坛");
			//清空
			Textbox1.Text="";
			Textbox2.Text="";
			Textbox3.Text="";
			Textbox4.Text="";
		}
	}
}
