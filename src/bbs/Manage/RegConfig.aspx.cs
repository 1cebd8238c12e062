using System;
using System.Data;

namespace bbs.Manage
{
	public partial class RegConfig : System.Web.UI.Page
	{	
		protected System.Web.UI.WebControls.RadioButtonList r_writemore;
		protected System.Web.UI.WebControls.TextBox r_max_upicomax;
		protected System.Web.UI.WebControls.TextBox r_max_icowidth;
		protected System.Web.UI.WebControls.TextBox r_max_icoheight;
		protected System.Web.UI.WebControls.TextBox r_max_mymemolength;
		protected System.Web.UI.WebControls.TextBox r_max_mymemorow;
		protected System.Web.UI.WebControls.TextBox r_max_myshowtextlength;
		protected System.Web.UI.WebControls.TextBox r_max_myshowtextrow;
		protected System.Web.UI.WebControls.DropDownList r_regmode;
		protected System.Web.UI.WebControls.RadioButtonList r_notenewreg;
		protected System.Web.UI.WebControls.RadioButtonList r_ng_img;
		protected System.Web.UI.WebControls.RadioButtonList r_ng_flash;
		protected System.Web.UI.WebControls.RadioButtonList r_ng_sound;
		protected System.Web.UI.WebControls.RadioButtonList r_ng_media;
		protected System.Web.UI.WebControls.RadioButtonList r_ng_font;
		protected System.Web.UI.WebControls.RadioButtonList r_canjhmp;
		protected System.Web.UI.WebControls.RadioButtonList r_canmembertitle;
		protected System.Web.UI.WebControls.RadioButtonList r_html;
		protected System.Web.UI.WebControls.RadioButtonList r_ng;
		protected System.Web.UI.WebControls.Button sendok;
		protected System.Web.UI.WebControls.RadioButtonList r_canup;
		protected System.Web.UI.WebControls.TextBox regmoney;
		protected System.Web.UI.WebControls.TextBox regjy;
		protected System.Web.UI.WebControls.TextBox regml;
		protected System.Web.UI.WebControls.TextBox newtopicmoney;
		protected System.Web.UI.WebControls.TextBox newtopicjy;
		protected System.Web.UI.WebControls.TextBox newtopicml;
		protected System.Web.UI.WebControls.TextBox retopicmoney;
		protected System.Web.UI.WebControls.TextBox retopicjy;
		protected System.Web.UI.WebControls.TextBox retopicml;
		protected System.Web.UI.WebControls.TextBox loginmoney;
		protected System.Web.UI.WebControls.TextBox loginjy;
		protected System.Web.UI.WebControls.TextBox loginml;

		manageinc bmm = new manageinc();

		/// <summary>
		/// Fills the form from bbs.var on first load only. For every yes/no list, index 0 means
		/// enabled and 1 means disabled.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			bmm.CheckUser(false);

			if(!Page.IsPostBack)
			{
				//原设置
				r_html.SelectedIndex = (bbs.var.ng_can_html?0:1);
				r_ng.SelectedIndex = (bbs.var.ng_can_ng?0:1);
				r_canjhmp.SelectedIndex = (bbs.var.ng_canjhmp?0:1);
				r_canmembertitle.SelectedIndex = (bbs.var.ng_canmembertitle?0:1);

				r_html.SelectedIndex = (bbs.var.ng_can_html?0:1);

				r_max_icoheight.Text = bbs.var.ng_max_icoheight.ToString();
				r_max_icowidth.Text = bbs.var.ng_max_icowidth.ToString();
				r_max_mymemolength.Text = bbs.var.ng_max_mymemolength.ToString();
				r_max_mymemorow.Text = bbs.var.ng_max_mymemorow.ToString();
				r_max_myshowtextlength.Text = bbs.var.ng_max_myshowtextlength.ToString();
				r_max_myshowtextrow.Text = bbs.var.ng_max_myshowtextrow.ToString();
				r_max_upicomax.Text = bbs.var.ng_max_upicomax.ToString();
				r_ng.SelectedIndex = (bbs.var.ng_can_ng?0:1);
				r_ng_flash.SelectedIndex = (bbs.var.ng_can_ng_flash?0:1);
				r_ng_font.SelectedIndex = (bbs.var.ng_can_ng_font?0:1);
				r_ng_img.SelectedIndex = (bbs.var.ng_can_ng_img?0:1);
				r_ng_media.SelectedIndex = (bbs.var.ng_can_ng_media?0:1);
				r_ng_sound.SelectedIndex = (bbs.var.ng_can_ng_sound?0:1);
				r_notenewreg.SelectedIndex = (bbs.var.ng_notenewreg?0:1);
				// The dropdown index is stored as the mode itself, so the option order must match
				// the stored values.
				r_regmode.SelectedIndex = bbs.var.ng_regmode;
				r_writemore.SelectedIndex = (bbs.var.ng_regwritemore?0:1);
				// Uploads count as allowed unless the size limit is 0. On save, index 1 writes 0
				// back as the limit.
				r_canup.SelectedIndex = (bbs.var.ng_max_upicomax==0?1:0);

				//增设值
				bbs.var.UserValue nUV = (bbs.var.UserValue) bbs.var.ng_uservalue["reg"];
				regmoney.Text= nUV.money.ToString();
				regjy.Text= nUV.jy.ToString();
				regml.Text= nUV.ml.ToString();

				nUV = (bbs.var.UserValue) bbs.var.ng_uservalue["newtopic"];
				newtopicmoney.Text= nUV.money.ToString();
				newtopicjy.Text= nUV.jy.ToString();
				newtopicml.Text= nUV.ml.ToString();

				nUV = (bbs.var.UserValue) bbs.var.ng_uservalue["retopic"];
				retopicmoney.Text= nUV.money.ToString();
				retopicjy.Text= nUV.jy.ToString();
				retopicml.Text= nUV.ml.ToString();

				nUV = (bbs.var.UserValue) bbs.var.ng_uservalue["login"];
				loginmoney.Text= nUV.money.ToString();
				loginjy.Text= nUV.jy.ToString();
				loginml.Text= nUV.ml.ToString();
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
			this.sendok.Click +=new EventHandler(sendok_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Steps run in this order: write uservalue.config, reload, log, then validate and write
		/// regconfig.config. If a later check fails, the new uservalue.config has already been
		/// saved.
		/// </summary>
		private void sendok_Click(Object sender, EventArgs e)
		{
			// 保存增设信息
			DataSet ds = new DataSet("Board");
			// Only the schema is loaded, not the current file. The rewritten file therefore holds
			// exactly the four rows added below.
			ds.ReadXmlSchema(bbs.var.ng_apppath + "images\\xml\\uservalue.xsd");

			DataRow dr = ds.Tables["config"].NewRow();
			dr.BeginEdit();
			dr["do"] = "reg";
			// CheckT leaves the page for the error page on non-numeric or negative text. A value
			// only reaches the row if it is 0 or more.
			dr["money"] = CheckT(regmoney.Text.Trim());
			dr["jy"] = CheckT(regjy.Text.Trim());
			dr["ml"] = CheckT(regml.Text.Trim());
			dr.EndEdit();
			ds.Tables["config"].Rows.Add(dr);

			DataRow drnewtopic = ds.Tables["config"].NewRow();
			drnewtopic.BeginEdit();
			drnewtopic["do"] = "newtopic";
			drnewtopic["money"] = CheckT(newtopicmoney.Text.Trim());
			drnewtopic["jy"] = CheckT(newtopicjy.Text.Trim());
			drnewtopic["ml"] = CheckT(newtopicml.Text.Trim());
			drnewtopic.EndEdit();
			ds.Tables["config"].Rows.Add(drnewtopic);

			DataRow drretopic = ds.Tables["config"].NewRow();
			drretopic.BeginEdit();
			drretopic["do"] = "retopic";
			drretopic["money"] = CheckT(retopicmoney.Text.Trim());
			drretopic["jy"] = CheckT(retopicjy.Text.Trim());
			drretopic["ml"] = CheckT(retopicml.Text.Trim());
			drretopic.EndEdit();
			ds.Tables["config"].Rows.Add(drretopic);

			DataRow drlogin = ds.Tables["config"].NewRow();
			drlogin.BeginEdit();
			drlogin["do"] = "login";
			drlogin["money"] = CheckT(loginmoney.Text.Trim());
			drlogin["jy"] = CheckT(loginjy.Text.Trim());
			drlogin["ml"] = CheckT(loginml.Text.Trim());
			drlogin.EndEdit();
			ds.Tables["config"].Rows.Add(drlogin);
			ds.WriteXml(bbs.var.ng_apppath + "images\\xml\\uservalue.config",XmlWriteMode.IgnoreSchema);
			ds.Dispose();

			// 重载增设
			inc ngg = new inc();
			// The reload must come after WriteXml so it reads the new values.
			ngg.GetUserValue();
			
			bmm.AddLog_Manage("更改用户参数增设值");


			//保存选项设置
			//--------头像项--------
			int inum;

			//允许上传头像最大尺寸
			if(r_canup.SelectedIndex == 0)
			{
				
				try
				{
					inum = int.Parse(r_max_upicomax.Text.Trim());
				}
				catch
				{
					Server.Transfer("Info.aspx?v=err&msg=允许上传的头像文件的大小必须为数字");
					// Server.Transfer ends the request by throwing ThreadAbortException, so this
					// return never runs. It lets the compiler treat inum as assigned.
					return;
				}
				// No return is needed after this Transfer because it ends the request. Zero passes
				// and is stored as the upload limit.
				if(inum<0)
				{
					Server.Transfer("Info.aspx?v=err&msg=允许上传的头像文件的大小不能为负数");
				}
			}
			else
			{
				inum = 0;
			}

			//自定义头像最大宽度
			int max_icowidth,max_icoheight,max_mymemolength,max_mymemorow,max_myshowtextlength,max_myshowtextrow;
			try
			{
				max_icowidth = int.Parse(r_max_icowidth.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=自定义头像最大宽度必须为数字");
				return;
			}
			// The bounds are inclusive: 20 and 200 pass, 19 and 201 fail.
			if(max_icowidth<20 || max_icowidth>200)
			{
				Server.Transfer("Info.aspx?v=err&msg=自定义头像宽度只能介于20和200");
			}

			//自定义头像最大高度
			try
			{
				max_icoheight = int.Parse(r_max_icoheight.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=自定义头像最大高度必须为数字");
				return;
			}
			if(max_icoheight<20 || max_icoheight>200)
			{
				Server.Transfer("Info.aspx?v=err&msg=自定义头像高度只能介于20和200");
			}

			//个人介绍最大长度
			try
			{
				max_mymemolength = int.Parse(r_max_mymemolength.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=个人介绍最大字符数必须为数字");
				return;
			}
			// Zero is rejected along with negative numbers. The same rule applies to the three
			// limits below.
			if(max_mymemolength<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=个人介绍最大字符数必须为一个正数");
			}

			//个人介绍最大行数
			try
			{
				max_mymemorow = int.Parse(r_max_mymemorow.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=个人介绍最大行数必须为数字");
				return;
			}
			if(max_mymemorow<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=个人介绍最大行数必须为一个正数");
			}

			//个人签名最大长度
			try
			{
				max_myshowtextlength = int.Parse(r_max_myshowtextlength.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=个人签名最大字符数必须为数字");
				return;
			}
			if(max_myshowtextlength<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=个人签名最大字符数必须为一个正数");
			}

			//个人签名最大行数
			try
			{
				max_myshowtextrow = int.Parse(r_max_myshowtextrow.Text.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=个人签名最大行数必须为数字");
				return;
			}
			if(max_myshowtextrow<=0)
			{
				Server.Transfer("Info.aspx?v=err&msg=个人签名最大行数必须为一个正数");
			}

			//写入XML操作
			DataSet xmlds = new DataSet("Board");
			xmlds.ReadXmlSchema(bbs.var.ng_apppath + "images\\xml\\regconfig.xsd");
			// The current file is read so that columns not set on this form keep their stored
			// values. Only the first row is edited.
			xmlds.ReadXml(bbs.var.ng_apppath + "images\\xml\\regconfig.config");

			DataRow xmldr = xmlds.Tables["config"].Rows[0];
			xmldr.BeginEdit();

			xmldr["canmembertitle"] = (r_canmembertitle.SelectedIndex==0);
			xmldr["canjhmp"] = (r_canjhmp.SelectedIndex==0);

			xmldr["writemore"] = (r_writemore.SelectedIndex==0);
			// inum is 0 when uploads are turned off, and 0 is what Page_Load reads back as "not
			// allowed".
			xmldr["max_upicomax"] = inum;
			xmldr["max_icowidth"] = max_icowidth;
			xmldr["max_icoheight"] = max_icoheight;
			xmldr["max_mymemolength"] = max_mymemolength;
			xmldr["max_mymemorow"] = max_mymemorow;
			xmldr["max_myshowtextlength"] = max_myshowtextlength;
			xmldr["max_myshowtextrow"] = max_myshowtextrow;
			xmldr["can_html"] = (r_html.SelectedIndex==0);
			xmldr["can_ng"] = (r_ng.SelectedIndex==0);
			xmldr["can_ng_img"] = (r_ng_img.SelectedIndex==0);
			xmldr["can_ng_flash"] = (r_ng_flash.SelectedIndex==0);
			xmldr["can_ng_sound"] = (r_ng_sound.SelectedIndex==0);
			xmldr["can_ng_media"] = (r_ng_media.SelectedIndex==0);
			xmldr["can_ng_font"] = (r_ng_font.SelectedIndex==0);

			xmldr["regmode"] = r_regmode.SelectedIndex;
			xmldr["notenewreg"] = (r_notenewreg.SelectedIndex==0);
		
			xmldr.EndEdit();

			//保存更改至文件
			xmlds.WriteXml(bbs.var.ng_apppath + "images\\xml\\regconfig.config",XmlWriteMode.IgnoreSchema);
			xmlds.Dispose();

			//重载
			inc nng = new inc();
			// Reloads only after the file is written, then returns to the info page.
			nng.GetRegConfig();
			bmm.AddLog_Manage("编辑论坛注册选项");
			
			Server.Transfer("Info.aspx?msg=设置成功");
		}

		/// <summary>
		/// Returns the trimmed text as an int that is 0 or more; " 12 " gives 12. On failure it
		/// transfers away, and the return 0 only satisfies the compiler.
		/// </summary>
		private int CheckT(string v)
		{
			int i;
			try
			{
				i = int.Parse(v.Trim());
			}
			catch
			{
				Server.Transfer("Info.aspx?v=err&msg=所有的参数都必须填写数字");
				return 0;
			}
			if(i<0)
			{
				Server.Transfer("Info.aspx?v=err&msg=所有的参数都不能为负");
			}
			return i;
		}
	}
}
