using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.IO;

namespace bbs
{
	/// <summary>
	/// Moderation page for topics and replies. The first load shows the chosen topics and the form,
	/// and the postback checks credentials and rights before applying the action.
	/// </summary>
	public class TopicAdmin : System.Web.UI.Page
	{
		private inc bic=new inc();
		protected System.Web.UI.WebControls.Literal iecss;
		protected System.Web.UI.WebControls.Literal ietitle;
		protected Header myheader;
		protected Footer myfooter;
		protected System.Web.UI.WebControls.Table Table1;
		protected System.Web.UI.WebControls.Table Table2;
		protected System.Web.UI.WebControls.HyperLink backforumlink;
		protected System.Web.UI.WebControls.TextBox username;
		protected System.Web.UI.WebControls.TextBox userpassword;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;
		protected System.Web.UI.WebControls.TextBox whymanage;
		protected System.Web.UI.WebControls.Button mannow;
		protected System.Web.UI.WebControls.DataGrid topiclist;
		protected System.Web.UI.WebControls.Literal showpage;
		protected System.Web.UI.WebControls.Literal actionlist;
	
		private var.UserInfo info;
		private int forum;
		private string topic;
		private string reid;
		private int forumpage;
		private string action;
		private bool logined;
		private var.BoardVar xbv;
		private var.BoardInfo bi;
		private string actionname;
		private string viewurl;
		private string viewname;
		private int bts=var.systemvar.BoardTitleShow;
		private string dosql="";
		private string usersql="";
		protected int timespan;

		protected string GetForumName(int forum)
		{
			return ((var.BoardInfo)var.ng_boardlist[forum]).BoardName;
		}

		protected string GetTitle(int forumid,int id,string ng_title)
		{
			var.BoardInfo boardinfo=(var.BoardInfo)var.ng_boardlist[forumid];
			var.BoardVar boardvar;
			if (boardinfo.NewVar)
			{
				boardvar=(var.BoardVar)var.ng_boardvar[forumid];
			}
			else
			{
				boardvar=var.systemvar;
			}
			// The full title goes into the ipop attribute and a shortened one into the link text.
			// Both are HTML-encoded, with spaces turned into &nbsp;.
			return "<a href=\"Topics.aspx?forum="+forumid+"&topic="+id+"\" ipop=\""+Server.HtmlEncode(ng_title).Replace(" ","&nbsp;")+"\">"+Server.HtmlEncode(bic.CutString(ng_title,bts+4,bts)).Replace(" ","&nbsp;")+"</a>";
		}

		/// <summary>
		/// An empty name shows dashes instead of a link.
		/// </summary>
		protected string GetLastPoster(string name)
		{
			if(name=="")
				return "--------";
			else
				return "<a href=\"UserInfo.aspx?name="+name+"\"target=_blank\">"+name+"</a>";
		}

		/// <summary>
		/// Keeps only the comma-separated parts that parse as integers and rejoins them, so " 1,
		/// x,3" becomes "1,3". Null stays null, and input with no valid part gives an empty string.
		/// </summary>
		private string CleanIdList(string s)
		{
			if(s==null)
				return null;
			StringBuilder sb=new StringBuilder();
			foreach(string part in s.Split(','))
			{
				int id;
				if(int.TryParse(part.Trim(),out id))
				{
					if(sb.Length>0)
						sb.Append(',');
					sb.Append(id);
				}
			}
			return sb.ToString();
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			forum=int.Parse(Request.QueryString["forum"].Trim());
			topic=CleanIdList(Request["topic"].Trim());
			reid=Request.QueryString["reid"];
			if(reid==null)
			{
				reid="-1";
			}
			else
			{
				// Re-parsing keeps only an integer form of reid in the SQL text. A non-numeric
				// value throws.
				reid=int.Parse(reid).ToString();
			}
			if(!var.ng_boardlist.ContainsKey(forum))//检查是否存在的论坛
				Server.Transfer("Errors.aspx?v=打开论坛&msg=此论坛不存在");
			string fp=Request.QueryString["forumpage"];
			// A missing or empty forumpage means page 1.
			forumpage=(fp==null || fp=="")?1:int.Parse(fp.Trim());
			string view=Request.QueryString["view"];
			if(view=="isgood")
			{
				viewurl="&view=isgood";
				viewname=" 的精华区";
			}
			else if(view=="isdelete")
			{
				viewurl="&view=isdelete";
				viewname=" 的回收站";
			}
			else
			{
				viewurl="";
				view="";
				viewname="";
			}
			action=Request["action"];
			string st;
			string sf;
			// Boolean literals differ by provider: 1/0 for SQL Server, True/False otherwise.
			if(var.IsSQLServer)
			{
				st="1";
				sf="0";
			}
			else
			{
				st="True";
				sf="False";
			}
			DateTime thistime=DateTime.Now;
			switch(action)
			{
				case "top":
					actionname="主题置顶";
					// Adding 4000 to the year marks the topic as pinned. The later checks read the
					// first four digits of sorttime and treat anything above 5000 as pinned.
					dosql="update [ng_topic] set [sorttime]='"+(thistime.Year+4000)+thistime.ToString("MMddHHmmss")+bic.FormatMillSec(thistime.Millisecond)+"' where [forumid]="+forum+" and [id]="+topic;
					break;
				case "untop":
					actionname="解除置顶";
					dosql="update [ng_topic] set [sorttime]='"+thistime.ToString("yyyyMMddHHmmss")+bic.FormatMillSec(thistime.Millisecond)+"' where [forumid]="+forum+" and [id]="+topic;
					break;
				case "good":
					actionname="设置精华";
					dosql="update [ng_topic] set [isgood]="+st+" where [forumid]="+forum+" and [id]="+topic;
					break;
				case "ungood":
					actionname="解除精华";
					dosql="update [ng_topic] set [isgood]="+sf+" where [forumid]="+forum+" and [id]="+topic;
					break;
				case "tttt":
					actionname="主题提升";
					dosql="update [ng_topic] set [sorttime]='"+thistime.ToString("yyyyMMddHHmmss")+bic.FormatMillSec(thistime.Millisecond)+"' where [id]="+topic;
					break;
				case "lock":
					actionname="锁定主题";
					dosql="update [ng_topic] set [islock]="+st+" where [forumid]="+forum+" and [id]="+topic;
					break;
				case "unlock":
					actionname="解除锁定";
					dosql="update [ng_topic] set [islock]="+sf+" where [forumid]="+forum+" and [id]="+topic;
					break;
				case "move":
					actionname="移动主题";
					break;
				case "rec":
					actionname="回收主题";
					dosql="update [ng_topic] set [isdeleted]="+st+" where [forumid]="+forum+" and [id]="+topic;
					// usersql always begins with a comma so pieces can be appended freely. The
					// leading comma is removed by Substring(1) when the update is built.
					usersql=",[postnum]=[postnum]-1,[topicnum]=[topicnum]-1,[postdel]=[postdel]+1";
					break;
				case "unrec":
					actionname="还原主题";
					dosql="update [ng_topic] set [isdeleted]="+sf+" where [forumid]="+forum+" and [id]="+topic;
					usersql=",[postnum]=[postnum]+1,[topicnum]=[topicnum]+1,[postdel]=[postdel]-1";
					break;
				case "delete":
					actionname="删除主题";
					dosql="delete from [ng_topic] where [forumid]="+forum+" and [id]="+topic;
					usersql=",[postnum]=[postnum]-1,[topicnum]=[topicnum]-1,[postdel]=[postdel]+1";
					break;
				case "deletere":
					actionname="删除回复";
					// Rows whose myface is '*' are never treated as replies here. They are
					// excluded from deletion, from the reply count and from the last-poster name.
					dosql="delete from [ng_post] where [forumid]="+forum+" and [parentid]="+topic+" and [id]="+reid+" and [myface]<>'*'";
					usersql=",[postnum]=[postnum]-1,[postdel]=[postdel]+1";
					break;
				case "recount":
					actionname="修复主题";
					dosql="update [ng_topic] set [renum]=(select count(id) as co from [ng_post] where [parentid]="+topic+" and [myface]<>'*') where [id]="+topic;
					break;
				case "deleteall":
					actionname="批量删除";
					dosql="delete from [ng_topic] where [forumid]="+forum+" and [id] in ("+topic+")";
					break;
				case "recyall":
					actionname="批量回收";
					dosql="update [ng_topic] set [isdeleted]="+st+" where [forumid]="+forum+" and [id] in ("+topic+")";
					break;
				case "topall":
					actionname="批量置顶";
					dosql="update [ng_topic] set [sorttime]='"+(thistime.Year+4000)+thistime.ToString("MMddHHmmss")+bic.FormatMillSec(thistime.Millisecond)+"' where [forumid]="+forum+" and [id] in ("+topic+")";
					break;
				case "goodall":
					actionname="批量精华";
					dosql="update [ng_topic] set [isgood]="+st+" where [forumid]="+forum+" and [id] in ("+topic+")";
					break;
				case "ttttall":
					actionname="批量提升";
					dosql="update [ng_topic] set [sorttime]='"+thistime.ToString("yyyyMMddHHmmss")+bic.FormatMillSec(thistime.Millisecond)+"' where [id] in ("+topic+")";
					break;
				case "moveall":
					actionname="批量移动";
					break;
				case "lockall":
					actionname="批量锁定";
					dosql="update [ng_topic] set [islock]="+st+" where [forumid]="+forum+" and [id] in ("+topic+")";
					break;
				case "repireall":
					actionname="批量修复";
					dosql="update [ng_topic] set [renum]=(select count(id) as co from [ng_post] where [parentid]=[ng_topic].[id] and [myface]<>'*') where [id] in ("+topic+")";
					break;
				default:
					// Server.Transfer ends processing of this page, so nothing after it runs. That
					// is also why every error path closes the connection before transferring.
					Server.Transfer("Errors.aspx?v=帖子管理&msg=请指定操作方式&forum="+forum);
					actionname="";
					action="";
					break;
			}
			bi=(var.BoardInfo)var.ng_boardlist[forum];
			// An unknown board skin falls back to the default skin.
			string sk=var.ng_skins.Contains(bi.Skin)?bi.Skin:var.ng_defaultskin;
			iecss.Text="<link href=\"skin/"+Server.UrlEncode(sk)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
			ietitle.Text=bi.BoardName+" - "+actionname;
			myheader.forum=forum;
			myheader.logourl=bi.Logo;
			myheader.logolink="Forums.aspx?forum="+forum;
			myheader.info=bi.BoardName+viewname+"|Forums.aspx?forum="+forum+viewurl+"|"+forumpage;
			myheader.moreinfo=actionname;
			myheader.ads=bi.Ads_Header;
			myfooter.ads=bi.Ads_Footer;
			// Boards with their own settings use them; otherwise the system settings apply.
			xbv=bi.NewVar?(var.BoardVar)var.ng_boardvar[forum]:var.systemvar;
			if(Session["Board"]==null)
			{
				logined=false;
			}
			else
			{
				info=(var.UserInfo)Session["Board"];
				timespan=info.TimeSpan;
				logined=true;
			}
			// On first load, action and topic are written into hidden inputs. Request[] also reads
			// form fields, so on postback Page_Load gets them back from here.
			if(!Page.IsPostBack)
			{
				action=Request["action"];
				topic=CleanIdList(Request["topic"]);
				StringBuilder sb=new StringBuilder("");
				sb.Append("<input type=\"hidden\" name=\"action\" value=\""+Server.HtmlEncode(action)+"\">");
				sb.Append("<input type=\"hidden\" name=\"topic\" value=\""+topic+"\">");
				actionlist.Text=sb.ToString();
				Table1.Visible=true;
				Table2.Visible=false;
				Table1.Rows[0].Cells[0].Text=actionname;
				if (action=="move" || action=="moveall")
				{
					Table1.Rows[5].Cells[1].Text="<select name=\"toforum\"><option value=\"\" select=\"select\">请选择一个论坛</option>"+var.ng_jumpforum+"</select>";
				}
				else
				{
					Table1.Rows[5].Visible=false;
				}
				if(logined)
				{
					username.Text=info.UserName;
					myheader.user=info.UserName;
					myheader.CheckMsg();
				}
				else
				{
					username.Text="访客";
					myheader.user="访客";
				}
				DataSet ds=new DataSet();
				OleDbConnection conn = new OleDbConnection(var.ng_conn);
				conn.Open();
				OleDbDataAdapter da=new OleDbDataAdapter();
				da.SelectCommand=new OleDbCommand();
				da.SelectCommand.Connection=conn;
				da.SelectCommand.CommandText="select [id],[forumid],[ng_title],[writetime],[writer],[lastposttime],[lastposter] from [ng_topic] where [forumid]="+forum+" and [id] in ("+topic+")";
				da.Fill(ds,"topic");
				da.Dispose();
				myheader.MsgConn=conn;
				conn.Close();
				conn.Dispose();
				topiclist.Visible=true;
				topiclist.DataSource=ds.Tables["topic"].DefaultView;
				topiclist.DataBind();
				ds.Dispose();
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.mannow.Click+=new System.EventHandler(this.manng_Click);
		}
		#endregion

		private void manng_Click(object sender, System.EventArgs e)
		{
			string fu=username.Text.Trim();
			string un=bic.CheckUserName(fu,false);
			if(un!="")
			{
				Server.Transfer("Errors.aspx?v=帖子管理&msg="+un+"&forum="+forum);
			}
			string fp=userpassword.Text.Trim();
			// A blank password field falls back to the password held in the session for a
			// logged-in user.
			if(fp=="" && logined) fp=info.PassWord;
			string pw=bic.CheckPassWord(fp,false);
			if(pw!="")
			{
				Server.Transfer("Errors.aspx?v=帖子管理&msg="+pw+"&forum="+forum);
			}
			int toforum=0;
			if(action=="move" || action=="moveall")
			{
				string tf=Request.Form["toforum"];
				if(tf==null || tf=="")
				{
					Server.Transfer("Errors.aspx?v=帖子管理&msg=没有指定目标论坛&forum="+forum);
				}
				toforum=int.Parse(tf);
				if(toforum==forum)
				{
					Server.Transfer("Errors.aspx?v=帖子管理&msg=指定的目标论坛就是原论坛，请选择其他论坛&forum="+forum);
				}
				if(!var.ng_boardlist.ContainsKey(toforum))//检查是否存在的论坛
				{
					Server.Transfer("Errors.aspx?v=帖子管理&msg=指定的目标论坛不存在，可能已经被管理员删除&forum="+forum);
				}
			}
			string why=whymanage.Text.Trim();
			if(why=="")
			{
				Server.Transfer("Errors.aspx?v=帖子管理&msg=必须指定操作原因&forum="+forum);
			}
			// Each adjustment must be a whole number from -50 to 50. A missing or non-numeric
			// field makes int.Parse throw.
			int moneynum=int.Parse(Request.Form["money"]);
			int meilinum=int.Parse(Request.Form["meili"]);
			int jingyannum=int.Parse(Request.Form["jingyan"]);
			if(moneynum>50 || moneynum<-50 || meilinum>50 || meilinum<-50 || jingyannum>50 || jingyannum<-50)
			{
				Server.Transfer("Errors.aspx?v=帖子管理&msg=输入的数据超出范围&forum="+forum);
			}
			ArrayList al=new ArrayList();//保存附件名的数组
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand cmd=new OleDbCommand();
			cmd.Connection=conn;//检查用户名口令
			cmd.CommandText="select [username],[userpassword],[ipaddress] from [ng_user] where [username]=?";
			cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
			cmd.Parameters["username"].Value=fu;
			OleDbDataReader odr=cmd.ExecuteReader();
			if(!odr.Read())
			{
				odr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=帖子管理&msg=您填写的用户名不存在&forum="+forum);
			}
			// The stored password is compared after encoding the typed one together with that
			// user's stored ipaddress.
			if((bic.encodePWD(fp,odr["ipaddress"].ToString()))!=(odr["userpassword"].ToString()))
			{
				odr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=帖子管理&msg=您的密码错误&forum="+forum);
			}
			// From here the name is taken as stored in the database rather than as typed.
			fu=odr["username"].ToString();
			odr.Close();
			myheader.user=fu;//使用规范用户名
			// For batch actions only the first row returned is read. The state flags and the
			// author therefore come from that one topic.
			cmd.CommandText="select [ng_title],[writetime],[writer],[islock],[isdeleted],[isgood],[sorttime] from [ng_topic] where [forumid]="+forum+" and [id] in ("+topic+")";//检查是否有此贴子
			odr=cmd.ExecuteReader();
			if(!odr.Read())
			{
				odr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=帖子管理&msg=不存在该帖子&forum="+forum);
			}
			
			string writer=odr["writer"].ToString();//主题作者
			int headgrade=myheader.headgrade;
			// Pinned topics store a sorttime whose first four digits are the year plus 4000, so a
			// prefix above 5000 means pinned. Any year past 1000 yields such a prefix, and plain
			// timestamps never reach it.
			bool istop=(int.Parse(odr["sorttime"].ToString().Substring(0,4))>5000);
			bool islock=(bool)odr["islock"];
			bool isrecy=(bool)odr["isdeleted"];
			bool isgood=(bool)odr["isgood"];
			string ng_title=odr["ng_title"].ToString();
			odr.Close();
			bool cantop=false;
			if(action=="deletere")
			{
				cmd.CommandText="select [writer],[upfilename] from [ng_post] where [forumid]="+forum+" and [parentid]="+topic+" and [id]="+reid;//检查是否有此贴子
				odr=cmd.ExecuteReader();
				if(!odr.Read())
				{
					odr.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=不存在该回复&forum="+forum);
				}
				writer=odr["writer"].ToString();
				al.Add(odr["upfilename"].ToString());//保存附件名
				odr.Close();
				// Grade 3 and above always passes. Grade 2 passes only if the name appears in the
				// board's comma-separated Manager list, ignoring case. Wrapping both sides in
				// commas stops partial hits, so ",ab," is not found in ",cab,x,".
				if(headgrade<2 || (headgrade==2 && ("," + bi.Manager.ToLower()+",").IndexOf("," + fu.ToLower()+",")==-1))//权限检查允许的用户是管理员以上或者版主
				{
					// A user below the required grade may still delete a reply they wrote
					// themselves. cantop records this for the log and skips the point adjustments.
					if(fu==writer)//是否自己删除自己的回复
					{
						cantop=true;
					}
					else
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=帖子管理&msg=您没有管理帖子的权限&forum="+forum);
					}
				}
			}
			else if(headgrade<2 || (headgrade==2 && ("," + bi.Manager.ToLower()+",").IndexOf("," + fu.ToLower()+",")==-1))//权限检查允许的用户是管理员以上或者版主
			{
				conn.Close();
				conn.Dispose();
				Server.Transfer("Errors.aspx?v=帖子管理&msg=您没有管理帖子的权限&forum="+forum);
			}
			//检查操作的有效性-开始
			if(action=="top")
			{
				if(istop)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子本来就是置顶帖子，无需操作&forum="+forum);
				}
			}
			if(action=="untop")
			{
				if(!istop)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子并没有置顶，无需操作&forum="+forum);
				}
			}
			if(action=="good")
			{
				if(isgood)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子本来就是精华帖子，无需操作&forum="+forum);
				}
			}
			if(action=="ungood")
			{
				if(!isgood)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子并不是精华帖子，无需操作&forum="+forum);
				}
			}
			if(action=="lock")
			{
				if(islock)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子本来就已经锁定，无需操作&forum="+forum);
				}
			}
			if(action=="unlock")
			{
				if(!islock)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子并没有锁定，无需操作&forum="+forum);
				}
			}
			if(action=="rec")
			{
				if(isrecy)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子本来就已经回收，无需操作&forum="+forum);
				}
			}
			if(action=="unrec")
			{
				if(!isrecy)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=该帖子并没有被回收，无需操作&forum="+forum);
				}
			}
			//检查操作的有效性-结束
			if(action=="move" || action=="moveall")
			{
				// The target forum's attachment folder must exist before files are moved into it.
				// Move failures, such as a missing file, are ignored.
				if(!Directory.Exists(var.ng_apppath+var.ng_uptop+toforum+"\\"))
				{
					Directory.CreateDirectory(var.ng_apppath+var.ng_uptop+toforum+"\\");
				}
				//处理附件
				cmd.CommandText="select [upfilename] from [ng_post] where [forumid]="+forum+" and [parentid] in ("+topic+") and [upfilename]<>''";
				odr=cmd.ExecuteReader();
				while(odr.Read())
				{
					string filename=odr["upfilename"].ToString();
					try
					{
						File.Move(var.ng_apppath+var.ng_uptop+forum+"\\"+filename
							,var.ng_apppath+var.ng_uptop+toforum+"\\"+filename);
					}
					catch{}
				}
				odr.Close();
				cmd.CommandText="update [ng_topic] set [forumid]="+toforum+" where [forumid]="+forum+" and [id] in ("+topic+")";
				if(cmd.ExecuteNonQuery()<1)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=没有成功对帖子进行操作&forum="+forum);
				}
				cmd.CommandText="update [ng_post] set [forumid]="+toforum+" where [forumid]="+forum+" and [parentid] in ("+topic+")";
				if(cmd.ExecuteNonQuery()<1)
				{
					conn.Close();
					conn.Dispose();
					Server.Transfer("Errors.aspx?v=帖子管理&msg=没有成功对帖子进行操作&forum="+forum);
				}
				bic.ForumGlobal(toforum,conn,xbv.TopicPageSize);//更新论坛
			}
			else
			{
				if(action=="top")
				{
					// This is a string comparison, so it relies on sorttime being a digit string
					// whose leading year digits decide the order. Only pinned rows sort above the
					// '5' prefix.
					cmd.CommandText="select count(id) as co from [ng_topic] where [forumid]="+forum+" and [sorttime]>'50000000000000000'";
					if((int)cmd.ExecuteScalar()>=xbv.MaxTop)
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=帖子管理&msg=已经有"+xbv.MaxTop+"个置顶帖子了，请先撤下一个其他置顶帖子&forum="+forum);
					}
				}
				else if(action=="tttt")
				{
					DateTime thistime=DateTime.Now;
					// Bumping keeps a pinned topic pinned by reusing the year+4000 prefix. For
					// that reason the dosql built for "tttt" is skipped further down.
					cmd.CommandText="update [ng_topic] set [sorttime]='"+((istop)?(thistime.Year+4000)+thistime.ToString("MMddHHmmss"):thistime.ToString("yyyyMMddHHmmss"))+bic.FormatMillSec(thistime.Millisecond)+"' where [forumid]="+forum+" and [id]="+topic;
					if(cmd.ExecuteNonQuery()<1)
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=帖子管理&msg=没有成功对帖子进行操作&forum="+forum);
					}
				}
				if(dosql!="" && action!="tttt")//提升已在上面完成，置顶帖子保持置顶
				{
					cmd.CommandText=dosql;
					if(cmd.ExecuteNonQuery()<1)
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=帖子管理&msg=没有成功对帖子进行操作&forum="+forum);
					}
				}
				//维持版主的分割参数-开始
				int onum=0;
				string relist=",";
				if(action=="delete" || action=="deletere" || action=="recount" || action=="deleteall")
				{
					cmd.CommandText="select [myface],[writer],[upfilename] from [ng_post] where [forumid]="+forum+" and [parentid] in ("+topic+")";
					odr=cmd.ExecuteReader();
					while(odr.Read())
					{
						if(odr["myface"].ToString()!="*")
						{
							relist+=odr["writer"]+",";
							onum++;
						}
						// Attachment names are collected now and the files are deleted only after
						// the database work and the log entry.
						if((action=="delete" || action=="deleteall") && odr["upfilename"].ToString()!="")
						{
							al.Add(odr["upfilename"].ToString());
						}
					}
					odr.Close();
				}
				if(action=="delete" || action=="deleteall")
				{
					cmd.CommandText="delete from [ng_post] where [forumid]="+forum+" and [parentid] in ("+topic+")";
					cmd.ExecuteNonQuery();
				}
				else if(action=="rec")
				{
					DateTime thistime=DateTime.Now;
					cmd.CommandText="update [ng_topic] set [sorttime]='"+thistime.ToString("yyyyMMddHHmmss")+bic.FormatMillSec(thistime.Millisecond)+"' where [forumid]="+forum+" and [id]="+topic;
					if(cmd.ExecuteNonQuery()<1)
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=帖子管理&msg=对帖子进行操作中途发生错误，可能已经更新了部分数据。请检查是否异常并采取相应措施&forum="+forum);
					}
				}
				else if(action=="deletere" || action=="recount")
				{
					// The newest remaining post supplies the last-post fields. If no post is left,
					// placeholder text and the current time are stored.
					cmd.CommandText="select top 1 [ng_subject],[writer],[writetime],[myface] from [ng_post] where [forumid]="+forum+" and [parentid]="+topic+" order by [writetime] desc";
					odr=cmd.ExecuteReader();
					string lastposttext;
					string lastposter;
					DateTime lastposttime;
					if(odr.Read())
					{
						lastposttext=bic.GetLastPostText(odr["ng_subject"].ToString());
						lastposter=(odr["myface"].ToString()=="*")?"":odr["writer"].ToString();
						lastposttime=(DateTime)odr["writetime"];
						odr.Close();
					}
					else
					{
						odr.Close();
						lastposttext="此帖子已经损坏，请删除";
						lastposter="";
						lastposttime=DateTime.Now;
					}
					cmd.Parameters.Clear();
					// OleDb binds ? parameters by position, not by name. The Add calls below must
					// stay in the same order as the placeholders.
					cmd.CommandText="update [ng_topic] set [relist]=?,[renum]="+onum+",[lastposter]=?,[lastposttime]=?,[lastposttext]=? where [forumid]="+forum+" and [id]="+topic;
					cmd.Parameters.Add(new OleDbParameter("relist",OleDbType.VarWChar,0,"relist"));
					cmd.Parameters.Add(new OleDbParameter("lastposter",OleDbType.VarWChar,12,"lastposter"));
					cmd.Parameters.Add(new OleDbParameter("lastposttime",OleDbType.VarWChar,20,"lastposttime"));
					cmd.Parameters.Add(new OleDbParameter("lastposttext",OleDbType.VarWChar,50,"lastposttext"));
					cmd.Parameters["relist"].Value=relist;
					cmd.Parameters["lastposter"].Value=lastposter;
					cmd.Parameters["lastposttime"].Value=lastposttime;
					cmd.Parameters["lastposttext"].Value=lastposttext;
					if(cmd.ExecuteNonQuery()<1)
					{
						conn.Close();
						conn.Dispose();
						Server.Transfer("Errors.aspx?v=帖子管理&msg=对帖子进行操作中途发生错误，可能已经更新了部分数据。请检查是否异常并采取相应措施&forum="+forum);
					}
				}//维持版主的分割参数-结束
			}
			// These actions change topic membership or counts, so the forum summary is rebuilt.
			if(action=="move" || action=="moveall" || action=="deleteall" || action=="recyall" || action=="repireall" || action=="rec" || action=="unrec" || action=="delete" || action=="deletere" || action=="recount")
			{
				bic.ForumGlobal(forum,conn,xbv.TopicPageSize);//更新论坛
			}
			//开始记录管理日志
			string logtext="<b>"+actionname+"</b>"+Server.HtmlEncode(ng_title).Replace(" ","&nbsp;")+"。 <b>操作原因：</b>"+Server.HtmlEncode(why)+"。 ";
			// Point adjustments are skipped for actions on one's own reply and for posts by the
			// guest name "访客".
			if(cantop)
			{
				logtext+="<br />这是此用户对自己的帖子进行的操作";
			}
			else if(writer=="访客")
			{
				logtext+="<br />这是针对某匿名用户发表帖子所进行的操作";
			}
			else
			{
				if(moneynum==0 && meilinum==0 && jingyannum==0)
				{
					logtext+="<br />没有对用户参数进行操作";
				}
				else
				{
					cmd.Parameters.Clear();
					cmd.CommandText="select [mymoney],[meili],[addjy] from [ng_user] where [username]=?";
					cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
					cmd.Parameters["username"].Value=writer;
					odr=cmd.ExecuteReader();
					if(!odr.Read())//这个情况是发表了帖子之后 作者帐号被删除了
					{
						odr.Close();
						logtext+="<br />(帖子作者不存在，可能已经删除)";
						// Clearing usersql means the post and topic counters are not adjusted for
						// an author who no longer exists.
						usersql="";
					}
					else
					{
						int oldmoney=(int)odr["mymoney"];
						int oldmeili=(int)odr["meili"];
						int oldjy=(int)odr["addjy"];
						odr.Close();
						if(moneynum>0)
						{
							usersql+=",[mymoney]=[mymoney]+"+moneynum;
							logtext+="<br />增加金钱"+moneynum;
						}
						else if(moneynum<0)
						{
							// A deduction never takes the balance below zero. With 10 held and -30
							// requested, the value is set to 0 and the log records 10 as actually
							// deducted.
							if(oldmoney+moneynum<0)
							{
								usersql+=",[mymoney]=0";
								logtext+="<br />扣除金钱"+Math.Abs(moneynum)+"(实际扣除"+oldmoney+")";
							}
							else
							{
								usersql+=",[mymoney]=[mymoney]"+moneynum;
								logtext+="<br />扣除金钱"+Math.Abs(moneynum);
							}
						}
						else
						{
							// Keeps the charm and experience entries on a new log line when money
							// is unchanged.
							logtext+="<br />";
						}
						if(meilinum>0)
						{
							usersql+=",[meili]=[meili]+"+meilinum;
							logtext+=" 增加魅力"+meilinum;
						}
						else if(meilinum<0)
						{
							if(oldmeili+meilinum<0)
							{
								usersql+=",[meili]=0";
								logtext+=" 扣除魅力"+Math.Abs(meilinum)+"(实际扣除"+oldmeili+")";
							}
							else
							{
								usersql+=",[meili]=[meili]"+meilinum;
								logtext+=" 扣除魅力"+Math.Abs(meilinum);
							}
						}
						if(jingyannum>0)
						{
							usersql+=",[addjy]=[addjy]+"+jingyannum;
							logtext+=" 增加经验"+jingyannum;
						}
						else if(jingyannum<0)
						{
							if(oldjy+jingyannum<0)
							{
								usersql+=",[addjy]=0";
								logtext+=" 扣除经验"+Math.Abs(jingyannum)+"(实际扣除"+oldjy+")";
							}
							else
							{
								usersql+=",[addjy]=[addjy]"+jingyannum;
								logtext+=" 扣除经验"+Math.Abs(jingyannum);
							}
						}
					}
				}
			}
			if(usersql!="")
			{
				cmd.Parameters.Clear();
				cmd.CommandText= "update [ng_user] set "+usersql.Substring(1)+" where [username]=?";
				cmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
				cmd.Parameters["username"].Value=writer;
				cmd.ExecuteNonQuery();
			}
			myheader.MsgConn=conn;
			conn.Close();
			conn.Dispose();
			bic.AddLog_Topic(forum,fu,writer,logtext+"。");
			// A file that cannot be deleted is skipped so the remaining ones are still tried.
			foreach(string filename in al)
			{
				try
				{
					File.Delete(var.ng_apppath+var.ng_uptop+forum+"\\"+filename);
				}
				catch{}
			}
			//结束记录管理日志
			Table1.Visible=false;
			Table2.Visible=true;
			topiclist.Visible=false;
			Table2.Rows[0].Cells[0].Text=actionname+"成功";
			backforumlink.Text+=viewname;
			backforumlink.NavigateUrl="Forums.aspx?forum="+forum+viewurl;
		}
	}
}
