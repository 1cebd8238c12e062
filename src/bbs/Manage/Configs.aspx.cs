using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace bbs.Manage
{
	/// <summary>
	/// Configs 的摘要说明。
	/// </summary>
	public class Configs : System.Web.UI.Page
	{

		#region 用户定义变量，页面声明
		/// <summary>
		/// Edits one board's own options in ng_board. ng_newvar marks whether the board uses them
		/// or the global systemvar.
		/// </summary>
		protected System.Web.UI.WebControls.RadioButtonList o_poll;
		protected System.Web.UI.WebControls.RadioButtonList o_xzb;
		protected System.Web.UI.WebControls.RadioButtonList o_enevt;
		protected System.Web.UI.WebControls.RadioButtonList o_rec;
		protected System.Web.UI.WebControls.RadioButtonList c_html;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_img;
		protected System.Web.UI.WebControls.RadioButtonList c_emote;
		protected System.Web.UI.WebControls.RadioButtonList c_ng;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_flash;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_sound;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_media;
		protected System.Web.UI.WebControls.RadioButtonList c_ng_font;
		protected System.Web.UI.WebControls.RadioButtonList c_smilie;
		protected System.Web.UI.WebControls.TextBox c_emote_count;
		protected System.Web.UI.WebControls.RadioButtonList c_msgtell;
		protected System.Web.UI.WebControls.RadioButtonList c_emailtell;
		protected System.Web.UI.HtmlControls.HtmlInputHidden c_upfiletypes;
		protected System.Web.UI.WebControls.TextBox c_upfilesize;
		protected System.Web.UI.WebControls.TextBox c_pollcount;
		protected System.Web.UI.WebControls.RadioButtonList c_upfile;
		protected System.Web.UI.WebControls.TextBox i_boardpagesize;
		protected System.Web.UI.WebControls.TextBox i_boardpagecount;
		protected System.Web.UI.WebControls.TextBox i_topicpagesize;
		protected System.Web.UI.WebControls.TextBox i_topicpagecount;
		protected System.Web.UI.WebControls.TextBox i_boardtitleshow;
		protected System.Web.UI.WebControls.TextBox i_reloadtime;
		protected System.Web.UI.WebControls.TextBox i_maxtop;
		protected System.Web.UI.WebControls.TextBox s_disableword;
		protected System.Web.UI.WebControls.TextBox s_replaceword;
		protected System.Web.UI.WebControls.DropDownList p_iplen5;
		protected System.Web.UI.WebControls.DropDownList p_location5;
		protected System.Web.UI.WebControls.DropDownList p_iplen0;
		protected System.Web.UI.WebControls.DropDownList p_location0;
		protected System.Web.UI.WebControls.DropDownList p_iplen1;
		protected System.Web.UI.WebControls.DropDownList p_location1;
		protected System.Web.UI.WebControls.DropDownList p_iplen2;
		protected System.Web.UI.WebControls.DropDownList p_location2;
		protected System.Web.UI.WebControls.DropDownList p_iplen3;
		protected System.Web.UI.WebControls.DropDownList p_location3;
		protected System.Web.UI.WebControls.DropDownList p_iplen4;
		protected System.Web.UI.WebControls.DropDownList p_location4;
		protected System.Web.UI.WebControls.Button sendnow;
		private int forum;
		protected System.Web.UI.WebControls.RadioButtonList mustlogin;
		#endregion
		protected System.Web.UI.WebControls.LinkButton getglobalset;

		#region 页面初始加载
		/// <summary>
		/// forum must be a numeric query value, or int.Parse throws. Every branch below works on
		/// that board id.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			forum=int.Parse(Request.QueryString["forum"]);
			if(!Page.IsPostBack)
			{
				// action=delete only clears ng_newvar, so the board falls back to the global
				// options. The stored option values are left in the row.
				if(Request.QueryString["action"]=="delete")
				{
					OleDbConnection xdconn=new OleDbConnection(var.ng_conn); 
					// The boolean literal depends on the database: 0 for SQL Server, False
					// otherwise.
					OleDbCommand xdcmd=new OleDbCommand("update [ng_board] set [ng_newvar]="+(var.IsSQLServer?"0":"False")+" where [id]="+forum.ToString(),xdconn);
					xdconn.Open();
					try
					{
						// Zero rows means no board has that id; this is reported as a sync
						// problem.
						if(xdcmd.ExecuteNonQuery()!=1)
						{
							xdconn.Close();
							xdconn.Dispose();
							Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
						}
						// The cached board data is reloaded before the finally closes the
						// connection.
						bmm.GlobalForum(xdconn);
					}
					finally
					{
						xdconn.Close();
						xdconn.Dispose();
					}
					Server.Transfer("Info.aspx?msg=已经成功删除了自定义选项");
				}
				else
				{
					var.BoardInfo bi=(var.BoardInfo)(var.ng_boardlist[forum]);
					// A board with its own options is shown from ng_boardvar; otherwise the form
					// shows the global defaults.
					if(bi.NewVar)
					{
						var.BoardVar xbv=(var.BoardVar)(var.ng_boardvar[forum]);
						getvalue(xbv);
					}
					else
					{
						getvalue(var.systemvar);
					}
				}
			}
		}

		#endregion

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
			this.sendnow.Click += new System.EventHandler(this.sendng_Click);
			this.getglobalset.Click += new System.EventHandler(this.getglobalset_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		private manageinc bmm=new manageinc();

		/// <summary>
		/// Each number is parsed and range-checked before anything is written. Server.Transfer ends
		/// the request, and the return after it only lets the variable count as assigned.
		/// </summary>
		private void sendng_Click(object sender, System.EventArgs e)
		{
			int can_emote_count;
			try
			{
				can_emote_count=int.Parse(c_emote_count.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=每个Emote标签最多可同时显示的次数必须为数字");
				return;
			}
			// Counts and sizes must be at least 1, while the reload time and the top limit below
			// also accept 0.
			if(can_emote_count<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=投每个Emote标签最多可同时显示的次数必须大于0");
			}
			int can_pollcount;
			try
			{
				can_pollcount=int.Parse(c_pollcount.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=投票允许的最大项数必须为数字");
				return;
			}
			if(can_pollcount<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=投票允许的最大项数必须大于0");
			}
			int can_upfilesize;
			// Index 0 means uploads are allowed, and then a positive size is required. Any other
			// choice stores 0, which getvalue reads back as uploads off.
			if(c_upfile.SelectedIndex==0)
			{
				try
				{
					can_upfilesize=int.Parse(c_upfilesize.Text.Trim());
				}
				catch
				{
					Server.Transfer("Info.aspx?v=err&msg=允许上传的文件大小必须为数字");
					return;
				}
				if(can_upfilesize<=0)
				{
					Server.Transfer("Info.aspx?v=err&msg=允许上传的文件大小必须大于0");
				}
			}
			else
			{
				can_upfilesize=0;
			}
			int ng_boardpagesize;
			try
			{
				ng_boardpagesize=int.Parse(i_boardpagesize.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛中一页显示多少主题必须为数字");
				return;
			}
			if(ng_boardpagesize<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛中一页显示多少主题必须大于0");
			}
			int ng_boardpagecount;
			try
			{
				ng_boardpagecount=int.Parse(i_boardpagecount.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛中显示多少个分页链接必须为数字");
				return;
			}
			if(ng_boardpagecount<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛中显示多少个分页链接必须大于0");
			}
			int ng_topicpagesize;
			try
			{
				ng_topicpagesize=int.Parse(i_topicpagesize.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=主题中一页显示多少帖子必须为数字");
				return;
			}
			if(ng_topicpagesize<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=主题中一页显示多少帖子必须大于0");
			}
			int ng_topicpagecount;
			try
			{
				ng_topicpagecount=int.Parse(i_topicpagecount.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=主题中显示多少个分页链接必须为数字");
				return;
			}
			if(ng_topicpagecount<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=主题中显示多少个分页链接必须大于0");
			}
			int ng_titleshow;
			try
			{
				ng_titleshow=int.Parse(i_boardtitleshow.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=主题列表中每个主题的标题最多显示的字符数必须为数字");
				return;
			}
			if(ng_titleshow<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=主题列表中每个主题的标题最多显示的字符数必须大于0");
			}
			int ng_reloadtime;
			try
			{
				ng_reloadtime=int.Parse(i_reloadtime.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛自动刷新时间必须为数字");
				return;
			}
			// 0 is accepted here.
			if(ng_reloadtime<0)
			{
				Server.Transfer("Info.aspx?v=err&msg=论坛自动刷新时间不能为负数");
			}
			int ng_maxtop;
			try
			{
				ng_maxtop=int.Parse(i_maxtop.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=最多允许的置顶帖子数必须为数字");
				return;
			}
			// 0 is accepted, so a board can allow no pinned topics.
			if(ng_maxtop<0)
			{
				Server.Transfer("Info.aspx?v=err&msg=最多允许的置顶帖子数不能为负数");
			}

			// The connection is opened only after all input has passed.
			OleDbConnection cmconn=new OleDbConnection(var.ng_conn); 
			// Parameters bind to "?" by position, so the Add calls below must keep the same order
			// as this SET list.
			OleDbCommand cmcmd=new OleDbCommand("update [ng_board] set [can_emailtell]=?, [can_emote]=?, [can_emote_count]=?, [can_html]=?, [can_msgtell]=?, [can_ng]=?, [can_ng_flash]=?, [can_ng_font]=?, [can_ng_img]=?, [can_ng_media]=?, [can_ng_sound]=?, [can_pollcount]=?, [can_smilie]=?, [can_upfilesize]=?, [can_upfiletypes]=?, [ng_boardpagecount]=?, [ng_boardpagesize]=?, [ng_disableword]=?, [ng_maxtop]=?, [ng_mustlogin]=?, [ng_newvar]=?, [ng_reloadtime]=?, [ng_replaceword]=?, [ng_titleshow]=?, [ng_topicpagecount]=?, [ng_topicpagesize]=?, [open_event]=?, [open_poll]=?, [open_rec]=?, [open_note]=?, [show_iplen]=?, [show_location]=? where [id]="+forum.ToString(),cmconn);
			cmcmd.Parameters.Add(new OleDbParameter("can_emailtell", OleDbType.Boolean,2, "can_emailtell"));
			cmcmd.Parameters.Add(new OleDbParameter("can_emote", OleDbType.Boolean,2, "can_emote"));
			cmcmd.Parameters.Add(new OleDbParameter("can_emote_count", OleDbType.Integer, 0,ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "can_emote_count", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("can_html", OleDbType.Boolean,2, "can_html"));
			cmcmd.Parameters.Add(new OleDbParameter("can_msgtell", OleDbType.Boolean,2, "can_msgtell"));
			cmcmd.Parameters.Add(new OleDbParameter("can_ng", OleDbType.Boolean,2, "can_ng"));
			cmcmd.Parameters.Add(new OleDbParameter("can_ng_flash", OleDbType.Boolean,2, "can_ng_flash"));
			cmcmd.Parameters.Add(new OleDbParameter("can_ng_font", OleDbType.Boolean,2, "can_ng_font"));
			cmcmd.Parameters.Add(new OleDbParameter("can_ng_img", OleDbType.Boolean,2, "can_ng_img"));
			cmcmd.Parameters.Add(new OleDbParameter("can_ng_media", OleDbType.Boolean,2, "can_ng_media"));
			cmcmd.Parameters.Add(new OleDbParameter("can_ng_sound", OleDbType.Boolean,2, "can_ng_sound"));
			cmcmd.Parameters.Add(new OleDbParameter("can_pollcount", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "can_pollcount", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("can_smilie", OleDbType.Boolean,2, "can_smilie"));
			cmcmd.Parameters.Add(new OleDbParameter("can_upfilesize", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "can_upfilesize", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("can_upfiletypes", OleDbType.VarWChar, 255, "can_upfiletypes"));
			cmcmd.Parameters.Add(new OleDbParameter("ng_boardpagecount", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_boardpagecount", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("ng_boardpagesize", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_boardpagesize", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("ng_disableword", OleDbType.VarWChar,0, "ng_disableword"));
			cmcmd.Parameters.Add(new OleDbParameter("ng_maxtop", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_maxtop", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("ng_mustlogin", OleDbType.Boolean, 2, "ng_mustlogin"));
			cmcmd.Parameters.Add(new OleDbParameter("ng_newvar", OleDbType.Boolean,2, "ng_newvar"));
			cmcmd.Parameters.Add(new OleDbParameter("ng_reloadtime", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_reloadtime", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("ng_replaceword", OleDbType.VarWChar,0, "ng_replaceword"));
			cmcmd.Parameters.Add(new OleDbParameter("ng_titleshow", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_titleshow", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("ng_topicpagecount", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_topicpagecount", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("ng_topicpagesize", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ng_topicpagesize", DataRowVersion.Current, null));
			cmcmd.Parameters.Add(new OleDbParameter("open_event", OleDbType.Boolean,2, "open_event"));
			cmcmd.Parameters.Add(new OleDbParameter("open_poll", OleDbType.Boolean,2, "open_poll"));
			cmcmd.Parameters.Add(new OleDbParameter("open_rec", OleDbType.Boolean,2, "open_rec"));
			cmcmd.Parameters.Add(new OleDbParameter("open_note", OleDbType.Boolean,2, "open_note"));
			cmcmd.Parameters.Add(new OleDbParameter("show_iplen", OleDbType.VarWChar, 11, "show_iplen"));
			cmcmd.Parameters.Add(new OleDbParameter("show_location", OleDbType.VarWChar, 11, "show_location"));
			// For every yes/no list, index 0 means true. getvalue writes true as 0, so the two
			// must keep the same item order.
			cmcmd.Parameters["can_emailtell"].Value=c_emailtell.SelectedIndex==0;
			cmcmd.Parameters["can_emote"].Value=c_emote.SelectedIndex==0;
			cmcmd.Parameters["can_emote_count"].Value=can_emote_count;
			cmcmd.Parameters["can_html"].Value=c_html.SelectedIndex==0;
			cmcmd.Parameters["can_msgtell"].Value=c_msgtell.SelectedIndex==0;
			cmcmd.Parameters["can_ng"].Value=c_ng.SelectedIndex==0;
			cmcmd.Parameters["can_ng_flash"].Value=c_ng_flash.SelectedIndex==0;
			cmcmd.Parameters["can_ng_font"].Value=c_ng_font.SelectedIndex==0;
			cmcmd.Parameters["can_ng_img"].Value=c_ng_img.SelectedIndex==0;
			cmcmd.Parameters["can_ng_media"].Value=c_ng_media.SelectedIndex==0;
			cmcmd.Parameters["can_ng_sound"].Value=c_ng_sound.SelectedIndex==0;
			cmcmd.Parameters["can_pollcount"].Value=can_pollcount;
			cmcmd.Parameters["can_smilie"].Value=c_smilie.SelectedIndex==0;
			cmcmd.Parameters["can_upfilesize"].Value=can_upfilesize;
			cmcmd.Parameters["can_upfiletypes"].Value=c_upfiletypes.Value.Trim();
			cmcmd.Parameters["ng_boardpagecount"].Value=ng_boardpagecount;
			cmcmd.Parameters["ng_boardpagesize"].Value=ng_boardpagesize;
			cmcmd.Parameters["ng_disableword"].Value=s_disableword.Text.Trim();
			cmcmd.Parameters["ng_maxtop"].Value=ng_maxtop;
            cmcmd.Parameters["ng_mustlogin"].Value=(mustlogin.SelectedIndex==0);
			// Saving always switches the board to its own options.
			cmcmd.Parameters["ng_newvar"].Value=true;
			cmcmd.Parameters["ng_reloadtime"].Value=ng_reloadtime;
			cmcmd.Parameters["ng_replaceword"].Value=s_replaceword.Text.Trim();
			cmcmd.Parameters["ng_titleshow"].Value=ng_titleshow;
			cmcmd.Parameters["ng_topicpagecount"].Value=ng_topicpagecount;
			cmcmd.Parameters["ng_topicpagesize"].Value=ng_topicpagesize;
			cmcmd.Parameters["open_event"].Value=o_enevt.SelectedIndex==0;
			cmcmd.Parameters["open_poll"].Value=o_poll.SelectedIndex==0;
			cmcmd.Parameters["open_rec"].Value=o_rec.SelectedIndex==0;
			cmcmd.Parameters["open_note"].Value=o_xzb.SelectedIndex==0;
			// Six values are joined by commas in the order 0 to 5. getvalue sets SelectedIndex
			// from ShowIPLen[i], so the round trip holds only if each item's value equals its
			// index.
			cmcmd.Parameters["show_iplen"].Value=p_iplen0.SelectedItem.Value+","+p_iplen1.SelectedItem.Value+","+p_iplen2.SelectedItem.Value+","+p_iplen3.SelectedItem.Value+","+p_iplen4.SelectedItem.Value+","+p_iplen5.SelectedItem.Value;
			// Same order as show_iplen. getvalue maps a true ShowLocation[i] to index 0.
			cmcmd.Parameters["show_location"].Value=p_location0.SelectedItem.Value+","+p_location1.SelectedItem.Value+","+p_location2.SelectedItem.Value+","+p_location3.SelectedItem.Value+","+p_location4.SelectedItem.Value+","+p_location5.SelectedItem.Value;
			cmconn.Open();
			try
			{
				// Exactly one row must match the board id.
				if(cmcmd.ExecuteNonQuery()!=1)
				{
					cmconn.Close();
					cmconn.Dispose();
					Server.Transfer("Info.aspx?v=err&msg=更新失败,可能是多个管理员同时进行了操作造成数据不同步");
				}
				// The cache is reloaded on this connection before the finally block closes it.
				bmm.GlobalForum(cmconn);
			}
			finally
			{
				cmconn.Close();
				cmconn.Dispose();
			}
			bmm.AddLog_Manage("编辑论坛自定义选项");
			Server.Transfer("Info.aspx?msg=已经成功设置了自定义选项");
		}
		/// <summary>
		/// Fills the form from a BoardVar. Booleans map true to index 0 and false to index 1,
		/// matching how sendng_Click reads them.
		/// </summary>
		private void getvalue(var.BoardVar xbv)
		{
			mustlogin.SelectedIndex=xbv.MustLogin?0:1;
			o_poll.SelectedIndex=xbv.Open_Poll?0:1;
			o_xzb.SelectedIndex=xbv.open_note?0:1;
			o_enevt.SelectedIndex=xbv.Open_Event?0:1;
			o_rec.SelectedIndex=xbv.Open_Rec?0:1;
			c_html.SelectedIndex=xbv.Can_Html?0:1;
			c_ng.SelectedIndex=xbv.Can_NG?0:1;
			c_ng_flash.SelectedIndex=xbv.Can_NG_Flash?0:1;
			c_ng_font.SelectedIndex=xbv.Can_NG_Font?0:1;
			c_ng_img.SelectedIndex=xbv.Can_NG_Img?0:1;
			c_ng_media.SelectedIndex=xbv.Can_NG_Media?0:1;
			c_ng_sound.SelectedIndex=xbv.Can_NG_Sound?0:1;
			c_smilie.SelectedIndex=xbv.Can_Smilie?0:1;
			c_emote.SelectedIndex=xbv.Can_Emote?0:1;
			c_emote_count.Text=xbv.Can_Emote_Count.ToString();
			c_msgtell.SelectedIndex=xbv.Can_MsgTell?0:1;
			c_emailtell.SelectedIndex=xbv.Can_EmailTell?0:1;
			// An upload size of 0 means uploads are off.
			c_upfile.SelectedIndex=xbv.Can_UpFileSize!=0?0:1;
			c_upfilesize.Text=xbv.Can_UpFileSize.ToString();
			c_upfiletypes.Value=xbv.Can_UpFileTypes;
			c_pollcount.Text=xbv.Can_PollCount.ToString();
			i_boardpagecount.Text=xbv.BoardPageCount.ToString();
			i_boardpagesize.Text=xbv.BoardPageSize.ToString();
			i_boardtitleshow.Text=xbv.BoardTitleShow.ToString();
			i_topicpagecount.Text=xbv.TopicPageCount.ToString();
			i_topicpagesize.Text=xbv.TopicPageSize.ToString();
			i_reloadtime.Text=xbv.ReloadTime.ToString();
			i_maxtop.Text=xbv.MaxTop.ToString();
			s_disableword.Text=xbv.DisableWord;
			s_replaceword.Text=xbv.ReplaceWord;
			// ShowIPLen and ShowLocation need at least six entries.
			p_iplen0.SelectedIndex=xbv.ShowIPLen[0];
			p_iplen1.SelectedIndex=xbv.ShowIPLen[1];
			p_iplen2.SelectedIndex=xbv.ShowIPLen[2];
			p_iplen3.SelectedIndex=xbv.ShowIPLen[3];
			p_iplen4.SelectedIndex=xbv.ShowIPLen[4];
			p_iplen5.SelectedIndex=xbv.ShowIPLen[5];
			p_location0.SelectedIndex=xbv.ShowLocation[0]?0:1;
			p_location1.SelectedIndex=xbv.ShowLocation[1]?0:1;
			p_location2.SelectedIndex=xbv.ShowLocation[2]?0:1;
			p_location3.SelectedIndex=xbv.ShowLocation[3]?0:1;
			p_location4.SelectedIndex=xbv.ShowLocation[4]?0:1;
			p_location5.SelectedIndex=xbv.ShowLocation[5]?0:1;
		}
		//取得默认变量
		private void getglobalset_Click(object sender, System.EventArgs e)
		{
			// Only the form is filled with the global defaults. Nothing is saved, and ng_newvar is
			// unchanged until the form is submitted.
			getvalue(var.systemvar);			
		}
	}
}
