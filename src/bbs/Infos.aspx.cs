using System;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.IO;
using System.Web;

namespace bbs
{
	/// <summary>
	/// 修改资料
	/// </summary>
	public class Infos : System.Web.UI.Page 
	{
		@var.BoardVar xbv=@var.systemvar;//系统设置实例化
		inc bic=new inc();//自定义函数实例化

		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.Table Table3;
		protected System.Web.UI.WebControls.Table Table4;
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;

		protected System.Web.UI.WebControls.Label titlename;
		protected System.Web.UI.WebControls.TextBox edit_password;
		protected System.Web.UI.WebControls.TextBox edit_passwordagain;
		protected System.Web.UI.WebControls.TextBox email;
		protected System.Web.UI.WebControls.Label userquestion_old;
		protected System.Web.UI.WebControls.TextBox useranswer_old;
		protected System.Web.UI.WebControls.TextBox userquestion_new;
		protected System.Web.UI.WebControls.TextBox useranswer_new;
		protected System.Web.UI.WebControls.RadioButtonList displayemail;
		protected System.Web.UI.WebControls.DropDownList sex;
		protected System.Web.UI.WebControls.DropDownList highestedu;
		protected System.Web.UI.WebControls.DropDownList marry;
		protected System.Web.UI.WebControls.DropDownList job;
		protected System.Web.UI.WebControls.TextBox born_year;
		protected System.Web.UI.WebControls.DropDownList born_month;
		protected System.Web.UI.WebControls.DropDownList born_day;
		protected System.Web.UI.WebControls.DropDownList usersx;
		protected System.Web.UI.WebControls.DropDownList userxz;
		protected System.Web.UI.WebControls.TextBox homeurl;
		protected System.Web.UI.WebControls.TextBox oicqnumber;
		protected System.Web.UI.WebControls.TextBox icqnumber;
		protected System.Web.UI.WebControls.TextBox myin;
		protected System.Web.UI.WebControls.TextBox mymemo;
		protected System.Web.UI.WebControls.TextBox myshowtext;
		protected System.Web.UI.WebControls.DropDownList ico;
		protected System.Web.UI.WebControls.TextBox icourl;
		protected System.Web.UI.WebControls.TextBox icowidth;
		protected System.Web.UI.WebControls.TextBox icoheight;
		protected System.Web.UI.HtmlControls.HtmlInputFile upico;
		protected System.Web.UI.WebControls.CheckBox writemore;
		protected System.Web.UI.WebControls.DropDownList usergj;
		protected System.Web.UI.WebControls.DropDownList timespan;
		protected System.Web.UI.WebControls.Label showtimezone;
		protected System.Web.UI.WebControls.Literal showicowidth;
		protected System.Web.UI.WebControls.Literal showicoheight;
		protected System.Web.UI.WebControls.Label iconum;
		protected System.Web.UI.WebControls.TextBox membertitle;
		protected System.Web.UI.WebControls.TextBox jhmp;
		protected System.Web.UI.WebControls.Literal editokname;
		protected System.Web.UI.WebControls.Literal editokmsg;
		protected System.Web.UI.WebControls.Label mymemomaxlength;
		protected System.Web.UI.WebControls.Label myshowtextmaxrow;
		protected System.Web.UI.WebControls.Label myshowtextmaxlength;
		protected System.Web.UI.WebControls.Label mymemomaxrow;
		protected System.Web.UI.WebControls.CheckBox c_usehtml;
		protected System.Web.UI.WebControls.CheckBox c_useng;
		protected System.Web.UI.WebControls.Literal regtext;
		protected System.Web.UI.WebControls.Label upicomax;
		protected System.Web.UI.WebControls.Label upedname;
		protected System.Web.UI.WebControls.Button editnow;

		protected Header myheader;
		protected Footer myfooter;

		private @var.UserInfo info;
		private string username; //会员名

		private void Page_Load(object sender, System.EventArgs e)
		{
			//判断是否已登录，如果未登录则转入错误提示页面
			if(Session["Board"]==null) {
				// Server.Transfer ends this request, so the session cast below only runs for a
				// logged-in user. The same holds for every error transfer on this page.
				Server.Transfer("Errors.aspx?v=修改资料&msg=您必须先登录才能修改注册资料");
			} //判断是否已登录，如果未登录则转入出错页面

			info=(@var.UserInfo)Session["Board"];//从SESSION取出用户信息
			username=info.UserName;//取用户名
			
			//设置当前用户名
			myheader.user=username;

			//设置皮肤，标题，LOGO
			string skin=@var.ng_defaultskin;
			// The skin name is URL-encoded because it becomes a path segment inside the href.
			iecss.Text ="<link href=\"skin/"+ Server.UrlEncode(skin) +"/style.css\" type=\"text/css\" rel=\"stylesheet\">"; //输出当前皮肤
			ietitle.Text= @var.ng_boardname; //输出论坛名
			myheader.logourl=@var.ng_logo;  //输出论坛LOGO标记
			myheader.ads=@var.ng_ads_header; //输出页头广告
			myfooter.ads=@var.ng_ads_footer; //输出页脚广告

			//第一次运行
			if (!Page.IsPostBack) {

				//设置在线状态
				bic.OnlineUp(false,username,"修改注册资料",-1,"修改资料页面");

				//设置表单
				writemore.Checked=@var.ng_regwritemore; //填写偏好
				//客户端函数
				writemore.Attributes.Add("onclick","sm()");
				if (!@var.ng_regwritemore) Table2.Style["display"]="none"; //隐藏

				//判断 HTML和Discuz代码是否被关闭
				if (!@var.ng_can_html) c_usehtml.Text="<b>(禁用)</b>"+c_usehtml.Text; //论坛设置可以使用html代码
				if (!@var.ng_can_ng) c_useng.Text="<b>(禁用)</b>"+c_useng.Text; //论坛设置可以使用discuz代码

				//输出信息
				mymemomaxrow.Text=@var.ng_max_mymemorow.ToString(); //个人简介最大行数
				mymemomaxlength.Text=@var.ng_max_mymemolength.ToString(); //个人简介最大字符数
				myshowtextmaxrow.Text=@var.ng_max_myshowtextrow.ToString(); //签名最大行数
				myshowtextmaxlength.Text=@var.ng_max_myshowtextlength.ToString(); //签名最大字符数
				showtimezone.Text=@var.ng_timezone; //本论坛时区
				showicoheight.Text=@var.ng_max_icoheight.ToString(); //自定义头像高度最大值
				showicowidth.Text=@var.ng_max_icowidth.ToString(); //自定义头像宽度最大值
				upicomax.Text=(@var.ng_max_upicomax==0) ? "已禁用" : "最大&nbsp;<b>"+@var.ng_max_upicomax+"</b>&nbsp;KB" ; //上传图片的大小情况

				titlename.Text=username; //头部显示用户名
				//自定义头像
				int inum=0;
				// Only gif, jpg, jpeg and png files in this folder become stock avatar choices.
				// iconum shows how many were found.
				System.IO.DirectoryInfo xdir=new System.IO.DirectoryInfo(@var.ng_apppath+"images\\ico");
				System.IO.FileInfo[] xfi=xdir.GetFiles();
				foreach(System.IO.FileInfo fi in xfi) {
					//显示图片
					string fext=fi.Extension.ToLower();
					if (fext==".gif" || fext==".jpg" || fext==".jpeg" || fext==".png") {
						inum++;
						ico.Items.Add(fi.Name);
					}
				} //foreach
				iconum.Text=inum.ToString(); //代表有这么多的我的头像现成选项

				//打开数据库
				OleDbConnection conn=new OleDbConnection(@var.ng_conn);  //实例化连接对象
				conn.Open();  //打开数据库连接
				OleDbCommand myquery=new OleDbCommand("select * from [ng_user] where [username]=?",conn);//申请实例并传入SQL语句参数
				myquery.Parameters.Add(new OleDbParameter("username",OleDbType.VarChar,12, "username"));
				myquery.Parameters["username"].Value=username;
				OleDbDataReader myread= myquery.ExecuteReader();  //申请阅读器
				// The row is looked up by the session's user name. A missing row ends the request
				// here, after the reader and connection are released.
				if (!myread.Read()) {
					//如果记录集为空就转到错误页面
					myread.Close();
					conn.Close();
					conn.Dispose(); //关闭数据库
					Server.Transfer("Errors.aspx?v=修改资料&msg=用户名未找到");
				} //判断记录是否集存在
				string userquestion=myread["userquestion"].ToString();
				string useranswer=myread["useranswer"].ToString();
				// When either the question or the answer is empty, the rows asking for the old
				// question and answer are hidden. The row indexes 4 and 5 depend on the table
				// layout in the markup.
				if (userquestion==null ||userquestion=="" || useranswer==null ||useranswer=="") {
					Table1.Rows[4].Visible=false; //设置密码提示行为隐藏
					Table1.Rows[5].Visible=false; //设置密码提示行为隐藏
				} else {
					userquestion_old.Text=userquestion; //输出老密保问题
				}
				email.Text=myread["email"].ToString(); //常规 邮箱
				// showemail is stored as an integer that maps directly to the radio list index
				// (0-2).
				displayemail.SelectedIndex=(int)myread["showemail"]; //常规 公开邮箱
				bic.SetSelected(sex,myread["sex"].ToString(),true); //性别
				bic.SetSelected(highestedu,myread["education"].ToString(),true); //最高学历
				bic.SetSelected(marry,myread["marry"].ToString(),true); //婚姻
				bic.SetSelected(job,myread["job"].ToString(),true); //职业
				if (myread["born_year"].ToString()!="" && myread["born_other"].ToString()!="") {
					//有生日
					born_year.Text=myread["born_year"].ToString(); //生日 年
					// born_other is stored as "month-day" with no padding, e.g. "3-7". Index 0 is
					// the month and index 1 is the day.
					string[] Birthday=myread["born_other"].ToString().Split('-');
					bic.SetSelected(born_month,Birthday[0],true); //生日 月
					bic.SetSelected(born_day,Birthday[1],true); //生日 日
				}
				bic.SetSelected(usersx,myread["usersx"].ToString(),true); //生肖
				bic.SetSelected(userxz,myread["userxz"].ToString(),true); //星座
				if (!@var.ng_canmembertitle) {
					Table2.Rows[8].Visible=false; //不可用之行为 隐藏
				} else {
					// Title, sect and location are HTML-encoded when saved, so they are decoded
					// here before being shown for editing.
					membertitle.Text=Server.HtmlDecode(myread["membertitle"].ToString()); //头衔
				}
				if (!@var.ng_canjhmp) {
					Table2.Rows[9].Visible=false; //不可用之行为 隐藏
				} else {
					jhmp.Text=Server.HtmlDecode(myread["jhmp"].ToString()); //江湖门派
				}
				if (myread["homepage"].ToString()!="") homeurl.Text=myread["homepage"].ToString(); //联系 个人主页
				oicqnumber.Text=myread["oicqnumber"].ToString(); //oicq
				icqnumber.Text=myread["icqnumber"].ToString(); //icq
				bic.SetSelected(usergj,myread["userflag"].ToString(),true); //国籍
				myin.Text=Server.HtmlDecode(myread["location"].ToString()); //来自地区
				bic.SetSelected(timespan,myread["timespan"].ToString(),true); //个人显示时区
				mymemo.Text=myread["interests"].ToString(); //兴趣爱好
				myshowtext.Text=myread["signature"].ToString(); //签名
				c_usehtml.Checked=(bool)myread["signatureusehtml"]; //设置签名使用HTML代码
				c_useng.Checked=(bool)myread["signatureuseng"]; //设置签名使用Discuz 代码
				bic.SetSelected(ico,myread["useravatar"].ToString(),true); //选择头像
				string upavatar=myread["upavatar"].ToString();
				string userid=myread["id"].ToString();
				if (upavatar!="") {
					//判断是否为图片资料
					Regex r=new Regex(@"(http://[A-Za-z0-9\./=\?%\-&_~`@':+!]+)$");
					if (r.IsMatch(upavatar)) {
						//代表是URL
						icourl.Text=upavatar; //设置自定义头像方面的
					} else {
						// The <upicopath> and <userid> placeholders stored in upavatar are filled
						// in here, and backslashes become slashes for the link. The "cuico"
						// checkbox is read on save to keep this file.
						upedname.Text="&nbsp;&nbsp;&nbsp;(已上传头像，<a target=\"_blank\" href=\"../"+ upavatar.Replace("<upicopath>",@var.ng_upico).Replace("<userid>",userid).Replace("\\","/") +"\" class=\"i_pluscolor\" style=\"font-weight:normal\">点击查看</a>，<input type=\"checkbox\" id=\"cuico\" name=\"cuico\" value=\"on\" checked=\"checked\" /><label for=\"cuico\">继续使用</label>。但如果您上传了新的头像，将覆盖现有头像。)"; //设置自定义头像为本地文件
					}
				}
				// 0 in the database means no custom size, so the box is left empty.
				icoheight.Text=(int)myread["avatarheight"]==0?"":myread["avatarheight"].ToString(); //自定义头像高度
				icowidth.Text=(int)myread["avatarwidth"]==0?"":myread["avatarwidth"].ToString(); //自定义头像宽度

				myread.Close();//关闭阅读器
				
				myheader.MsgConn=conn; //传出连接对象
				conn.Close();//关闭数据库
				conn.Dispose();

				//隐藏成功提示
				Table4.Visible=false;

			} //Page.IsPostBack
		} //Page_Load

		//保存修改信息
		private void editng_Click(object sender, System.EventArgs e) {

			//验证资料的有效性
			string password=edit_password.Text.Trim(); //取得新密码
			string passwordagain=edit_passwordagain.Text.Trim(); //取得确认密码
			bool userpasswordchange;
			// Inputs are trimmed first, so whitespace-only input counts as empty. Both fields
			// filled means a change, both empty means no change, and exactly one filled is
			// rejected.
			if (password!="" && passwordagain!="") {
				//都不为空的情况下
				string msg_pwd=bic.CheckPassWord(password,false);
				if (msg_pwd!="") {
					Server.Transfer("Errors.aspx?v=修改资料&msg="+msg_pwd);
				}
				if (password!=passwordagain) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=您所填写的确认密码和密码不一致");
				}
				userpasswordchange=true; //需要进行密码处理
			} else {
				if ( (password=="" && passwordagain!="") || (password!="" && passwordagain=="") ) {
					//两者中有一项开启
					Server.Transfer("Errors.aspx?v=修改资料&msg=如果要修改密码，必须将相关的2个输入框全部填写，否则请全部留空");
				}
				userpasswordchange=false;
			}
			string myemail=email.Text.Trim(); //取得邮箱
			// This pattern is not anchored, so it only needs to match somewhere inside the input.
			// Double quotes are rejected separately.
			Regex r=new Regex(@"[\w-]+@([\w-]+\.)+[\w-]+");
			if (!r.IsMatch(myemail) || myemail.IndexOf("\"")!=-1) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=您所填写的电子邮件地址无效");
			}
			string userquestion_newstr=userquestion_new.Text.Trim(); //新密保问题
			if (bic.GetLength(userquestion_newstr)>20) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=新的密码提示问题太长，不能超过20个字符（10个汉字）");
			}
			string useranswer_newstr=useranswer_new.Text.Trim(); //新密保答案
			if (bic.GetLength(useranswer_newstr)>20) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=新的密码提示答案太长，不能超过20个字符（10个汉字）");
			}
			if (userquestion_newstr!="" && useranswer_newstr=="") {
				Server.Transfer("Errors.aspx?v=修改资料&msg=填写了新的密码提示问题则必须填写密码提示答案");
			}
			if (userquestion_newstr=="" && useranswer_newstr!="") {
				Server.Transfer("Errors.aspx?v=修改资料&msg=填写了新的密码提示答案则必须填写密码提示问题");
			}
			// SelectedIndex is -1 when nothing is chosen, which falls back to 0.
			int userdisplayemail=displayemail.SelectedIndex; //读取公开邮箱方式选择结果 0-1-2
			if (userdisplayemail<0 || userdisplayemail>2)
				userdisplayemail=0; //设置默认值
			string usersex=sex.SelectedItem.Value.Trim(); //读取性别数值
			if (usersex!="保密" && usersex!="帅哥" && usersex!="美女")
				usersex="保密"; //设置默认值
			string userhighestedu=Server.HtmlEncode(highestedu.SelectedItem.Value.Trim()); //学历
			string usermarry=Server.HtmlEncode(marry.SelectedItem.Value.Trim()); //婚姻
			string userjob=Server.HtmlEncode(job.SelectedItem.Value.Trim()); //职业
			string born_year_str=Server.HtmlEncode(born_year.Text.Trim()); //生日 年
			string born_month_str=Server.HtmlEncode(born_month.SelectedItem.Value.Trim()); //生日 月
			string born_day_str=Server.HtmlEncode(born_day.SelectedItem.Value.Trim()); //生日 日
			// These dropdown values are replaced by computed ones when a valid birthday is entered
			// below.
			int usersxInt=int.Parse(usersx.SelectedItem.Value.Trim()); //生肖
			int userxzInt=int.Parse(userxz.SelectedItem.Value.Trim()); //星座
			string born_yearNg="";
			string born_other="";
			if (born_year_str!="" && born_month_str!="" && born_day_str!="") {
				//有生日
				int byear,bmonth,bday;
				try {
					byear=int.Parse(born_year_str);
					bmonth=int.Parse(born_month_str);
					bday=int.Parse(born_day_str);
				} catch {
					byear=bmonth=bday=0;
				}
				// Any parse failure sets all three parts to 0, which fails this range check and
				// leads to the error transfer.
				if (byear<=DateTime.Now.Year && byear>1900 && bmonth>0 && bmonth<13 && bday>0 && bday<32) {
					//是正确的日期
					usersxInt=((byear-1900)%12)+1; //生肖
					switch (bmonth) {
						case 1:
							// Each month splits on a cutoff day into two consecutive sign numbers.
							// Number 1 starts on March 21, and the numbers wrap from 12 back to 1.
							userxzInt=(bday>=1 && bday<=19) ? 10 : 11;
							break;
						case 2:
							userxzInt=(bday>=1 && bday<=18) ? 11 : 12;
							break;
						case 3:
							userxzInt=(bday>=1 && bday<=20) ? 12 : 1;
							break;
						case 4:
							userxzInt=(bday>=1 && bday<=19) ? 1 : 2;
							break;
						case 5:
							userxzInt=(bday>=1 && bday<=20) ? 2 : 3;
							break;
						case 6:
							userxzInt=(bday>=1 && bday<=21) ? 3 : 4;
							break;
						case 7:
							userxzInt=(bday>=1 && bday<=22) ? 4 : 5;
							break;
						case 8:
							userxzInt=(bday>=1 && bday<=22) ? 5 : 6;
							break;
						case 9:
							userxzInt=(bday>=1 && bday<=22) ? 6 : 7;
							break;
						case 10:
							userxzInt=(bday>=1 && bday<=23) ? 7 : 8;
							break;
						case 11:
							userxzInt=(bday>=1 && bday<=21) ? 8 : 9;
							break;
						case 12:
							userxzInt=(bday>=1 && bday<=21) ? 9 : 10;
							break;
						default:
							userxzInt=0;
							break;
					} //星座
					born_yearNg=byear.ToString(); //出生年
					// For example, month 12 and day 31 give "12-31", which fits the 5-character
					// born_other parameter.
					born_other=bmonth+"-"+bday; //出生日
				} else {
					Server.Transfer("Errors.aspx?v=修改资料&msg=您输入的生日是一个虚假日期，如果您不想公开生日可以不填写"); //错误转向
				}
			} //取得生日
			string membertitleNg;
			if (@var.ng_canmembertitle) {
				membertitleNg=Server.HtmlEncode(membertitle.Text.Trim()); //头衔
				// The length is measured after HTML encoding, so characters like "&" count as
				// their longer entity text.
				if (bic.GetLength(membertitleNg)>12) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=用户头衔太长，不能超过12个字符（6个汉字）");
				}
			} else {
				membertitleNg="";
			}
			string jhmpNg;
			if (@var.ng_canjhmp) {
				jhmpNg=Server.HtmlEncode(jhmp.Text.Trim()); //江湖门派
				if (bic.GetLength(jhmpNg)>12) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=江湖门派太长，不能超过12个字符（6个汉字）");
				}
			} else {
				jhmpNg="";
			}
			//联系方式
			string oicqnumberNg=oicqnumber.Text.Trim();
			// An invalid QQ number, ICQ number or homepage is silently cleared rather than
			// rejected.
			r=new Regex(@"^[0-9]{5,10}$");
			if (!r.IsMatch(oicqnumberNg)) {
				oicqnumberNg="";
			}
			string icqnumberNg=icqnumber.Text.Trim();
			r=new Regex(@"^[0-9]{5,15}$");
			if (!r.IsMatch(icqnumberNg)) {
				icqnumberNg="";
			}
			// r keeps this http URL pattern for the rest of the method. The avatar URL check and
			// the old-avatar test below rely on it.
			r=new Regex(@"^(http://[A-Za-z0-9\./=\?%\-&_~`@':+!]+)$");
			string homeurlNg=homeurl.Text.Trim();
			if (!r.IsMatch(homeurlNg)) {
				homeurlNg="";
			}
			//其他设置
			string usergjNg=Server.HtmlEncode(usergj.SelectedItem.Value.Trim()); //取得国籍
			string userinNg=Server.HtmlEncode(myin.Text.Trim()); //来自的地区
			if (bic.GetLength(userinNg)>20) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=来自地区太长，不能超过12个字符（6个汉字）");
			}
			int timespanint=int.Parse(timespan.SelectedItem.Value.Trim()); //取得显示时区
			string mymemoNg=mymemo.Text.Trim(); //取得简介
			if (bic.GetLength(mymemoNg)>@var.ng_max_mymemolength) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=自我简介不符合要求，不能超过 "+@var.ng_max_mymemolength+" 个字符");
			}
			// Line count is the number of '\n'-separated pieces, so "a\nb" counts as 2 lines.
			string[] row_mymemo=mymemoNg.Split('\n');
			if (row_mymemo.Length>@var.ng_max_mymemorow) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=自我简介不符合要求，不能超过 "+@var.ng_max_mymemorow +" 行");
			} //行数验证
			string myshowtextNg=myshowtext.Text.Trim(); //取得签名内容
			if (bic.GetLength(myshowtextNg)>@var.ng_max_myshowtextlength) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=签名不符合要求，不能超过 "+ @var.ng_max_myshowtextlength +" 个字符");
			}
			// In a signature, "[br]" counts as a line break as well as a real newline.
			string[] row_myshow=myshowtextNg.Replace("[br]","\n").Split('\n');
			if (row_myshow.Length>@var.ng_max_myshowtextrow) {
				Server.Transfer("Errors.aspx?v=修改资料&msg=签名不符合要求，不能超过 "+@var.ng_max_myshowtextrow+" 行");
			} //行数验证
			string usericoNg=Server.HtmlEncode(Request.Form["ico"].Trim()); //取得预设头像的路径
			string userupicoNg=icourl.Text.Trim(); //自定义头像
			int icoheightInt,icowidthInt;
			// If either size is empty or not a number, both become 0, which means no custom
			// avatar.
			try {
				icoheightInt=int.Parse(icoheight.Text.Trim());
				icowidthInt=int.Parse(icowidth.Text.Trim());
				if (icoheightInt<20 || icoheightInt>@var.ng_max_icoheight) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=自定义头像高度必须在 20 -- "+@var.ng_max_icoheight+" 像素之间");
				}
				if (icowidthInt<20 || icowidthInt>@var.ng_max_icowidth) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=自定义头像宽度必须在 20 -- "+@var.ng_max_icowidth+" 像素之间");
				}
			} catch {
				icoheightInt=0;
				icowidthInt=0;
			} //设置头像高宽
			string upavatarStr="";
			System.Web.HttpPostedFile upico_file=upico.PostedFile; //上传控件主体
			int upico_file_size=upico_file.ContentLength; //返回上传的数据大小
			string upavatarStrNg;
			bool usingupico;
			// A zero height or width overrides any URL or uploaded file, and the custom avatar is
			// dropped.
			if (icoheightInt==0 || icowidthInt==0) {
				//不上传图片，用默认
				upavatarStrNg="";
				usingupico=false;
			} else if (userupicoNg!="") {
				//使用指定的URL方式头像
				if (!r.IsMatch(userupicoNg)) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=输入的自定义头像地址不是一个有效的Internet地址");
				}
				// The extension is the text from the last dot and is compared case-sensitively, so
				// ".GIF" is rejected.
				string pic_endStr=userupicoNg.LastIndexOf(".")==-1?"":userupicoNg.Substring(userupicoNg.LastIndexOf("."));
				if (pic_endStr!=".gif" && pic_endStr!=".jpg" && pic_endStr!=".jpeg" && pic_endStr!=".bmp" && pic_endStr!=".png") {
					Server.Transfer("Errors.aspx?v=修改资料&msg=指定地址的自定义头像的格式只能是gif，jpg，png和bmp");
				}
				upavatarStrNg=userupicoNg; //设置数据库值
				usingupico=false;
			} else if (upico_file_size!=0) {
				//判断是否上传自定义图象
				if (@var.ng_max_upicomax==0) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=管理员已经关闭了上传自定义头像的功能");
				} else if (upico_file_size/1024>@var.ng_max_upicomax) {
					Server.Transfer("Errors.aspx?v=修改资料&msg=上传的自定义头像的大小不能超过"+ @var.ng_max_upicomax +"KB");
				}
				//验证图片筛式是不是符合 gif jpg png jpeg bmp
				string upico_file_type=upico_file.ContentType.Trim(); //取得返回图象的类型描述
				string fileend;
				// The saved file's extension comes from the content type reported by the client,
				// not from the file name.
				switch(upico_file_type) {
					case "image/gif":
						fileend=".gif";
						break;
					case "image/jpeg":
					case "image/pjpeg":
						fileend=".jpg";
						break;
					case "image/bmp":
						fileend=".bmp";
						break;
					case "image/png":
					case "image/x-png":
						fileend=".png";
						break;
					default:
						Server.Transfer("Errors.aspx?v=修改资料&msg=上传的自定义头像的格式只能是gif，jpg，png和bmp");
						// The return keeps fileend definitely assigned for the compiler. Transfer
						// already ends the request.
						return;
				} //判断文件类型后缀
				// The database value keeps placeholders, which are filled in when the avatar is
				// displayed or deleted. The second string is the file name relative to the upload
				// folder.
				upavatarStrNg="<upicopath><userid>" + fileend; //url字符串
				upavatarStr="<userid>"+ fileend; //上传物理目录
				usingupico=true;
			} else {
				upavatarStrNg="";
				usingupico=false;
			} //关于自定义头像的处理

			//写入数据库
			string membernumber="";
			string userip="";
			string userpicopath="";
			bool myuserquestion=false;
			OleDbConnection conn=new OleDbConnection(@var.ng_conn);  //实例化连接对象
			conn.Open();  //打开数据库连接
			// One query fetches both the user's own row and any row already using the new email,
			// so a clash is caught before the update.
			OleDbCommand myquery=new OleDbCommand("select [id],[username],[upavatar],[ipaddress],[userquestion],[useranswer],[email] from [ng_user] where [username]=? or [email]=?",conn);//申请实例并传入SQL语句参数
			myquery.Parameters.Add(new OleDbParameter("username",OleDbType.VarChar,12, "username"));
			myquery.Parameters.Add(new OleDbParameter("email",OleDbType.VarChar,50, "email"));
			myquery.Parameters["username"].Value=username;
			myquery.Parameters["email"].Value=myemail;
			OleDbDataReader myread= myquery.ExecuteReader(); 
			while (myread.Read()) {
				// User names and emails are compared case-insensitively. An email held by a
				// different account ends the request.
				if (myread["username"].ToString().ToLower()!=username.ToLower() && myread["email"].ToString().ToLower()==myemail.ToLower() ) {
					string otheruser=myread["username"].ToString();
					myread.Close();
					conn.Close();
					conn.Dispose(); //关闭数据库
					Server.Transfer("Errors.aspx?v=修改资料&msg=您输入的邮箱地址已经被注册用户 {"+otheruser+"} 使用了");
				}
				if (myread["username"].ToString().ToLower()==username.ToLower() ) {
					userip=myread["ipaddress"].ToString();
					// If the user has no question yet, entering a new one is enough to save it. An
					// existing question is only changed after the old answer matches.
					if (myread["userquestion"].ToString()==null || myread["userquestion"].ToString()=="") {
						if (userquestion_newstr!="") myuserquestion=true;
					} else {
						string useranswer_oldstr=useranswer_old.Text.Trim(); //旧密保答案
						if (useranswer_oldstr!="") {
							//密码验证
							useranswer_oldstr=bic.encodePWD(useranswer_oldstr,userip); //进行记录
							if (myread["useranswer"].ToString()!=useranswer_oldstr) {
								myread.Close();
								conn.Close();
								conn.Dispose(); //关闭数据库
								Server.Transfer("Errors.aspx?v=修改资料&msg=您输入的旧密码提示答案有误，请仔细检查");
							}
							myuserquestion=true;
						} //是否验证过密码提示问题
					} //是否已经设置过密码提示问题
					membernumber=myread["id"].ToString(); //取得ID
					userpicopath=myread["upavatar"].ToString(); //查找原有图片
				}
			}
			myread.Close();
			// An empty membernumber means no row matched the session's user name.
			if (membernumber=="") {
				//没有找到符合要求的写入记录，转错误页提示
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=修改资料&msg=您的用户名没有找到");
			}
			if (userpicopath!="") {
				//需要删除原有的自定义头像，查找需要更新或是覆盖的图片路径
				if (Request.Form["cuico"]=="on" && upico_file_size==0) {
					//有原有图象，并且要求继续使用
					upavatarStrNg=userpicopath;
					usingupico=false;
				} else if (!r.IsMatch(userpicopath)) {
					//不是网址
					try {
						System.IO.File.Delete(userpicopath.Replace("<upicopath>", @var.ng_apppath + @var.ng_upico).Replace("<userid>",membernumber));
					} catch {
					}
				}
			}

			// The command object is reused for the update. Clearing removes the two select
			// parameters so they are not bound first.
			myquery.Parameters.Clear(); //清除本次已经定义过的参数


			//准备资料
			if (useranswer_newstr!="") useranswer_newstr=bic.encodePWD(useranswer_newstr,userip); //进行记录
			
			//写入数据库
			OleDbCommand mycmd=myquery;
			// OleDb binds "?" placeholders by position, so the optional jhmp, membertitle,
			// userpassword and question parameters must be added in exactly the order and under
			// exactly the conditions used to build this text. The names are only used to assign
			// values.
			mycmd.CommandText="update [ng_user] set [born_year]=?, [born_other]=?, [education]=?, [email]=?, [homepage]=?, [icqnumber]=?, [interests]=?"+
				(@var.ng_canjhmp ? ", [jhmp]=?" : "" )+
				", [location]=?, [marry]=?"+(@var.ng_canmembertitle ? ", [membertitle]=?" : "" )+", [oicqnumber]=?, [upavatar]=?, [avatarheight]=?, [avatarwidth]=?,"+
				(userpasswordchange?"[userpassword]=?, ":"")+
				"[sex]=?, [showemail]=?, [signature]=?, [signatureusehtml]=?, [signatureuseng]=?, [timespan]=?, [useravatar]=?, [userflag]=?, [usersx]=?, [userxz]=?, [job]=?"+
				(myuserquestion ? ", [userquestion]=?, [useranswer]=?" : "")+" where [id]=?";
			mycmd.Parameters.Add(new OleDbParameter("born_year",OleDbType.VarChar,4, "born_year"));
			mycmd.Parameters.Add(new OleDbParameter("born_other",OleDbType.VarChar,5, "born_other"));
			mycmd.Parameters.Add(new OleDbParameter("education",OleDbType.VarChar,50, "education"));
			mycmd.Parameters.Add(new OleDbParameter("email",OleDbType.VarChar,50, "email"));
			mycmd.Parameters.Add(new OleDbParameter("homepage",OleDbType.VarChar,255, "homepage"));
			mycmd.Parameters.Add(new OleDbParameter("icqnumber",OleDbType.VarChar,15, "icqnumber"));
			mycmd.Parameters.Add(new OleDbParameter("interests",OleDbType.VarChar,0, "interests"));
			if (@var.ng_canjhmp) {
				mycmd.Parameters.Add(new OleDbParameter("jhmp",OleDbType.VarChar,20, "jhmp"));
				mycmd.Parameters["jhmp"].Value=jhmpNg;
			}
			mycmd.Parameters.Add(new OleDbParameter("location",OleDbType.VarChar,255, "location"));
			mycmd.Parameters.Add(new OleDbParameter("marry",OleDbType.VarChar,50, "marry"));
			if (@var.ng_canmembertitle) {
				mycmd.Parameters.Add(new OleDbParameter("membertitle",OleDbType.VarChar,50, "membertitle"));
				mycmd.Parameters["membertitle"].Value=membertitleNg;
			}
			mycmd.Parameters.Add(new OleDbParameter("oicqnumber",OleDbType.VarChar,15, "oicqnumber"));
			mycmd.Parameters.Add(new OleDbParameter("upavatar",OleDbType.VarChar,255, "upavatar"));
			mycmd.Parameters.Add(new OleDbParameter("avatarheight",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"avatarheight",System.Data.DataRowVersion.Current, null));
			mycmd.Parameters.Add(new OleDbParameter("avatarwidth",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"avatarwidth",System.Data.DataRowVersion.Current, null));
			if (userpasswordchange) {
				mycmd.Parameters.Add(new OleDbParameter("userpassword",OleDbType.VarChar,50, "userpassword"));
				mycmd.Parameters["userpassword"].Value=bic.encodePWD(password,userip); //进行对密码加密
			}
			mycmd.Parameters.Add(new OleDbParameter("sex",OleDbType.VarChar,10, "sex"));
			mycmd.Parameters.Add(new OleDbParameter("showemail",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"showemail",System.Data.DataRowVersion.Current, null));
			mycmd.Parameters.Add(new OleDbParameter("signature",OleDbType.VarChar,0, "signature"));
			mycmd.Parameters.Add(new OleDbParameter("signatureusehtml",OleDbType.Boolean,2, "signatureusehtml"));
			mycmd.Parameters.Add(new OleDbParameter("signatureuseng",OleDbType.Boolean,2, "signatureuseng"));
			mycmd.Parameters.Add(new OleDbParameter("timespan",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"timespan",System.Data.DataRowVersion.Current, null));
			mycmd.Parameters.Add(new OleDbParameter("useravatar",OleDbType.VarChar,255, "useravatar"));
			mycmd.Parameters.Add(new OleDbParameter("userflag",OleDbType.VarChar,20, "userflag"));
			mycmd.Parameters.Add(new OleDbParameter("usersx",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"usersx",System.Data.DataRowVersion.Current, null));
			mycmd.Parameters.Add(new OleDbParameter("userxz",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"userxz",System.Data.DataRowVersion.Current, null));
			mycmd.Parameters.Add(new OleDbParameter("job",OleDbType.VarChar,50, "job"));
			if (myuserquestion) {
				mycmd.Parameters.Add(new OleDbParameter("userquestion",OleDbType.VarChar,50, "userquestion"));
				mycmd.Parameters.Add(new OleDbParameter("useranswer",OleDbType.VarChar,50, "useranswer"));
				mycmd.Parameters["userquestion"].Value=userquestion_newstr;  //以上参数赋值
				mycmd.Parameters["useranswer"].Value=useranswer_newstr;  //以上参数赋值
			}
			// id is added last to match the trailing "where [id]=?". Values can be assigned in any
			// order once all parameters exist.
			mycmd.Parameters.Add(new OleDbParameter("id",OleDbType.Integer,0, System.Data.ParameterDirection.Input, false,(Byte)10,(Byte)0,	"id",System.Data.DataRowVersion.Current, null));
			mycmd.Parameters["id"].Value=int.Parse(membernumber);  //以上参数赋值
			mycmd.Parameters["born_year"].Value=born_yearNg;  //以上参数赋值
			mycmd.Parameters["born_other"].Value=born_other;  //以上参数赋值
			mycmd.Parameters["education"].Value=userhighestedu;  //以上参数赋值
			mycmd.Parameters["email"].Value=myemail;  //以上参数赋值
			mycmd.Parameters["homepage"].Value=homeurlNg;  //以上参数赋值
			mycmd.Parameters["icqnumber"].Value=icqnumberNg;  //以上参数赋值
			mycmd.Parameters["interests"].Value=mymemoNg;  //以上参数赋值
			mycmd.Parameters["location"].Value=userinNg;  //以上参数赋值
			mycmd.Parameters["marry"].Value=usermarry;  //以上参数赋值
			mycmd.Parameters["oicqnumber"].Value=oicqnumberNg;  //以上参数赋值
			mycmd.Parameters["upavatar"].Value=upavatarStrNg;  //以上参数赋值
			mycmd.Parameters["avatarheight"].Value=icoheightInt;  //以上参数赋值
			mycmd.Parameters["avatarwidth"].Value=icowidthInt;  //以上参数赋值
			mycmd.Parameters["sex"].Value=usersex;  //以上参数赋值
			mycmd.Parameters["showemail"].Value=userdisplayemail;  //以上参数赋值
			mycmd.Parameters["signature"].Value=myshowtextNg;  //以上参数赋值
			mycmd.Parameters["signatureusehtml"].Value=c_usehtml.Checked;  //以上参数赋值
			mycmd.Parameters["signatureuseng"].Value=c_useng.Checked;  //以上参数赋值
			mycmd.Parameters["timespan"].Value=timespanint;  //以上参数赋值
			mycmd.Parameters["useravatar"].Value=usericoNg;  //以上参数赋值
			mycmd.Parameters["userflag"].Value=usergjNg;  //以上参数赋值
			mycmd.Parameters["usersx"].Value=usersxInt;  //以上参数赋值
			mycmd.Parameters["userxz"].Value=userxzInt;  //以上参数赋值
			mycmd.Parameters["job"].Value=userjob;  //以上参数赋值
			// The update targets one id, so anything other than exactly one affected row is
			// treated as a failure.
			if (mycmd.ExecuteNonQuery()!=1) {
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=数据更新&msg=对数据库进行数据更新时发生意外");
			}

			//重设SESSION和COOKIE
			if (password!="") {
				info.PassWord=password;
				// The login cookie is rewritten only if one already exists. It keeps the expiry
				// stored in its "expires" value and uses the same encoding as the stored password.
				if (Request.Cookies["ng_info"]!=null) {
					bic.SetCookie_UserInfo(username,bic.encodePWD(password,userip),DateTime.Parse(Request.Cookies["ng_info"].Values["expires"]));
				}
			}
			// The session copy is updated so later pages see the new email and time zone without a
			// reload.
			info.Email=myemail;
			info.TimeSpan=timespanint;
			Session["Board"]=info;   //把设置结束的信息写入SESSION;

			//公共设置
			myheader.MsgConn=conn; //传出连接对象
			conn.Close();//关闭数据库
			conn.Dispose();

			//判断图片上传处理
			if (usingupico) {
				//写入图片
				try {
					// The file is written after the database update and after the connection is
					// closed. A save failure only adds a notice, and the update stays in place.
					upico_file.SaveAs(@var.ng_apppath+@var.ng_upico+ upavatarStr.Replace("<userid>",membernumber)); //写入物理目录
				} catch {
					editokmsg.Text="<li>提示：图片上传失败</li>";
				}
			} //图片上传处理

			//成功截面
			Table1.Visible=false;
			Table2.Visible=false;
			Table3.Visible=false;
			Table4.Visible=true; //成功提示可见
			editokname.Text=username;
			
			myheader.info="修改资料|Infos.aspx";

		} //editng_Click



		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent wires Page_Load and the button handler before the base OnInit runs.
		/// </summary>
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
			this.editnow.Click += new System.EventHandler(this.editng_Click);
		}
		#endregion
	}
}
