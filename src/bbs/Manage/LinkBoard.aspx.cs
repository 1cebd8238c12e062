namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	/// Same grid editing as FriendForums but on the ng_link table. Every connection is closed in a
	/// finally block.
	/// </summary>
	public class LinkBoard : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid MyDataGrid;
		protected System.Web.UI.WebControls.TextBox Textbox1;
		protected System.Web.UI.WebControls.TextBox Textbox2;
		protected System.Web.UI.WebControls.TextBox Textbox3;
		protected System.Web.UI.WebControls.TextBox Textbox4;
		protected System.Web.UI.WebControls.Button addnew;
		private manageinc bmm = new manageinc();
		
		private void Page_Load(object sender, System.EventArgs e){
			bmm.CheckUser(false);
			if (!Page.IsPostBack){
			    databind();
			}
		}

		private void databind(OleDbConnection MyConn){
			DataSet MyDataSet = new DataSet();
			OleDbDataAdapter oda = new OleDbDataAdapter();
			oda.SelectCommand = new OleDbCommand("select * from [ng_link]", MyConn);
			// The DataSet table name only has to match the Tables lookup two lines below.
			oda.Fill(MyDataSet, "lmforum");
			oda.Dispose();
			MyDataGrid.DataSource = MyDataSet.Tables["lmforum"].DefaultView;
			MyDataGrid.DataBind();
		}
		private void databind(){
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			// The connection is closed even if binding throws.
			try {
				databind(MyConn);
			} finally {
				MyConn.Close();
				MyConn.Dispose();
			}
		}

		protected void MyDataGrid_Edit(object sender, DataGridCommandEventArgs e){
			MyDataGrid.EditItemIndex = e.Item.ItemIndex;
			databind();
		}
		protected void MyDataGrid_Cancel(object sender, DataGridCommandEventArgs e){
			MyDataGrid.EditItemIndex = -1;
			databind();
		}
		/// <summary>
		/// Parameters are bound by position: the four columns in SQL order, then id.
		/// </summary>
		protected void MyDataGrid_Update(object sender, DataGridCommandEventArgs e){
			inc bin = new inc();

			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand MyComm = new OleDbCommand("update [ng_link] set [forumname]=?,[forumurl]=?,[logourl]=?,[signature]=? where [id]=?", MyConn);
			MyComm.Parameters.Add(new OleDbParameter("forumname", OleDbType.VarWChar, 50, "forumname"));
			MyComm.Parameters.Add(new OleDbParameter("forumurl", OleDbType.VarWChar, 255, "forumurl"));
			MyComm.Parameters.Add(new OleDbParameter("logourl", OleDbType.VarWChar, 255, "logourl"));
			MyComm.Parameters.Add(new OleDbParameter("signature", OleDbType.VarWChar, 255, "signature"));
			MyComm.Parameters.Add(new OleDbParameter("id", MyDataGrid.DataKeys[e.Item.ItemIndex]));
			MyComm.Parameters["forumname"].Value = Server.HtmlEncode(((TextBox)e.Item.FindControl("e_forumname")).Text.Trim());
			MyComm.Parameters["forumurl"].Value = ((TextBox)e.Item.FindControl("e_forumurl")).Text.Trim();
			MyComm.Parameters["logourl"].Value = ((TextBox)e.Item.FindControl("e_logourl")).Text.Trim();
			MyComm.Parameters["signature"].Value = Server.HtmlEncode(((TextBox)e.Item.FindControl("e_signature")).Text.Trim());
			// All steps that need the open connection are inside the try. The log entry is written
			// only after the connection closes, and only if no step threw.
			try {
				MyComm.ExecuteNonQuery();
				MyDataGrid.EditItemIndex = -1;
				databind(MyConn);
				lock (typeof(var)){
					// Reloaded under the lock on var, the lock the other cached settings here also
					// use.
					var.ng_lmforum = bin.GetLMForum(MyConn);
				}
			} finally {
				MyConn.Close();
				MyConn.Dispose();
			}
			bmm.AddLog_Manage("编辑某联盟论坛");
		}
		protected void MyDataGrid_Delete(object sender, DataGridCommandEventArgs e){
			inc bin = new inc();
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand MyComm = new OleDbCommand("delete from [ng_link] where [id]=?", MyConn);
			MyComm.Parameters.Add(new OleDbParameter("id", MyDataGrid.DataKeys[e.Item.ItemIndex]));
			try {
				MyComm.ExecuteNonQuery();
				MyDataGrid.EditItemIndex = -1;
				databind(MyConn);
				lock (typeof(var)){
					var.ng_lmforum = bin.GetLMForum(MyConn);
				}
			} finally {
				MyConn.Close();
				MyConn.Dispose();
			}
			bmm.AddLog_Manage("删除一个联盟论坛");
		}

		override protected void OnInit(EventArgs e){InitializeComponent();base.OnInit(e);}
		private void InitializeComponent(){this.addnew.Click += new System.EventHandler(this.addnew_Click);this.Load += new System.EventHandler(this.Page_Load);}

		/// <summary>
		/// The text boxes are cleared only after every earlier step succeeded, so a failed insert
		/// leaves the typed values in place.
		/// </summary>
		private void addnew_Click(object sender, System.EventArgs e){
			inc bin = new inc();
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbCommand MyComm = new OleDbCommand("insert into [ng_link] ([forumname], [forumurl], [logourl], [signature]) values (?, ?, ?, ?)", MyConn);
			MyComm.Parameters.Add(new OleDbParameter("forumname", OleDbType.VarWChar, 50, "forumname"));
			MyComm.Parameters.Add(new OleDbParameter("forumurl", OleDbType.VarWChar, 255, "forumurl"));
			MyComm.Parameters.Add(new OleDbParameter("logourl", OleDbType.VarWChar, 255, "logourl"));
			MyComm.Parameters.Add(new OleDbParameter("signature", OleDbType.VarWChar, 255, "signature"));
			MyComm.Parameters["forumname"].Value = Textbox1.Text.Trim();
			MyComm.Parameters["forumurl"].Value = Textbox2.Text.Trim();
			MyComm.Parameters["logourl"].Value = Textbox3.Text.Trim();
			MyComm.Parameters["signature"].Value = Server.HtmlEncode(Textbox4.Text.Trim());
			try {
				MyComm.ExecuteNonQuery();
				MyDataGrid.EditItemIndex = -1;
				databind(MyConn);
				lock (typeof(var)){
					var.ng_lmforum = bin.GetLMForum(MyConn);
				}
			} finally {
				MyConn.Close();
				MyConn.Dispose();
			}
			bmm.AddLog_Manage("增加一个联盟论坛");

			Textbox1.Text = "";
			Textbox2.Text = "";
			Textbox3.Text = "";
			Textbox4.Text = "";
		}
	}
}
