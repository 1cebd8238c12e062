namespace bbs
{
	using System;
	using System.Collections;
	using System.Data;

	/// <summary>
	/// 论坛的全局变量，程序启动时由 Global 填充，管理页面修改后重新读取
	/// </summary>
	public class var
	{
		//数据库及路径
		public static string ng_conn="";
		/// <summary>
		/// These statics are shared by every request and thread; nothing here locks them.
		/// </summary>
		public static bool IsSQLServer=false;
		public static string ng_apppath="";
		public static string ng_uptop="upfiles\\";
		public static string ng_upico="upfiles\\ico\\";
		public static string ng_version="NowBoard NG";
		public static string ng_appuser="";

		//基本设置 (images\xml\Configs.config)
		public static string ng_boardname="";
		public static string ng_logo="";
		public static string ng_homepage="";
		/// <summary>
		/// Topics.aspx is appended directly in sent mail, so this must end with "/".
		/// </summary>
		public static string ng_boardurl="";
		/// <summary>
		/// Used whenever a board's skin is not listed in ng_skins.
		/// </summary>
		public static string ng_defaultskin="default";
		public static string ng_timezone="";
		public static int ng_timespan=0;
		public static int ng_sessiontimeout=20;
		public static bool ng_openlmboard=true;
		public static bool ng_openmyinfo=true;
		public static bool ng_openonlineview=true;
		public static bool ng_showguest=true;
		public static bool ng_logwritemore=false;
		public static bool ng_newtmodehigh=false;
		public static bool ng_msgnewwindow=false;
		public static bool ng_disableico=false;
		public static bool ng_disabletext=false;
		public static bool ng_msg_can_html=false;
		public static bool ng_msg_can_ng=true;
		/// <summary>
		/// While false, the send-to-friend page refuses every request.
		/// </summary>
		public static bool ng_opensendmail=false;
		/// <summary>
		/// Used as the SMTP host for outgoing mail.
		/// </summary>
		public static string ng_mailServer="";
		public static string ng_mailFrom="";
		public static string ng_mailReplyTo="";
		public static string ng_emotestyle="height:20px;width:20px";
		public static string ng_ads_header="";
		public static string ng_ads_footer="";
		public static string ng_ads_fly="";
		public static bool ng_forumclose=false;
		public static string[] ng_disip=new string[0];
		public static string[] ng_disid=new string[0];
		public static BoardVar systemvar=new BoardVar();

		//用户名单
		public static string list_bz="";
		public static string list_zbz="";
		public static string list_tz="";
		public static string list_rz="";
		public static string list_disnew="";
		public static string list_disall="";

		//注册设置 (images\xml\regconfig.config)
		public static bool ng_regclose=false;
		public static int ng_regmode=0;
		public static bool ng_regwritemore=false;
		public static bool ng_notenewreg=false;
		public static bool ng_canmembertitle=false;
		public static bool ng_canjhmp=false;
		public static int ng_max_icowidth=120;
		public static int ng_max_icoheight=120;
		public static int ng_max_upicomax=50;
		public static int ng_max_mymemolength=255;
		public static int ng_max_mymemorow=5;
		public static int ng_max_myshowtextlength=255;
		public static int ng_max_myshowtextrow=5;
		public static bool ng_can_html=false;
		public static bool ng_can_ng=true;
		public static bool ng_can_ng_img=true;
		public static bool ng_can_ng_flash=false;
		public static bool ng_can_ng_sound=false;
		public static bool ng_can_ng_media=false;
		public static bool ng_can_ng_font=true;
		public static string[] ng_regdisip=new string[0];
		public static string[] ng_regdisid=new string[0];

		//积分 (images\xml\uservalue.config)
		public static Hashtable ng_uservalue=new Hashtable();

		//等级 (images\xml\grade.config)
		public static int[] ng_gradetopic=new int[21];
		public static string[] ng_gradename=new string[21];
		public static string ng_gradename_zbz="";
		public static string ng_gradename_tz="";

		//版块
		public static Hashtable ng_boardlist=new Hashtable();
		/// <summary>
		/// Holds a BoardVar only for boards whose NewVar is true.
		/// </summary>
		public static Hashtable ng_boardvar=new Hashtable();
		public static ArrayList ng_boardturn=new ArrayList();
		public static Hashtable ng_catlist=new Hashtable();
		public static ArrayList ng_catturn=new ArrayList();
		public static string ng_jumpforum="";
		public static string ng_lmforum="";

		//皮肤、心情、表情
		public static ArrayList ng_skins=new ArrayList();
		public static ArrayList ng_smilielist=new ArrayList();
		public static ArrayList ng_emotelist=new ArrayList();
		public static string ng_findicon=",";

		//统计
		public static int ng_regusernum=0;
		public static string ng_lastreguser="";
		public static int ng_topic_tnum=0;
		public static int ng_topic_bnum=0;

		//公告
		public static string ng_RadioMsg="";
		public static DateTime ng_RadioMsgTime=DateTime.Now;

		//在线
		public static DataTable ng_onlineinfo=null;
		public static ArrayList ng_onlinelist=new ArrayList();
		public static int ng_onlinemax=0;
		public static DateTime ng_onlinemaxtime=DateTime.Now;

		/// <summary>
		/// 版块(或分类)信息
		/// </summary>
		public class BoardInfo
		{
			public string BoardName="";
			public string BBSName="";
			public string KindBy="";
			/// <summary>
			/// The value "保密论坛" marks a secret board that only listed users may open.
			/// </summary>
			public string BoardType="";
			/// <summary>
			/// Manager and RightUser are comma-separated user names, matched whole and
			/// case-insensitively.
			/// </summary>
			public string Manager="";
			public string RightUser="";
			public string PassWord="";
			public string Skin="";
			public string Logo="";
			public string Ads_Header="";
			public string Ads_Footer="";
			public string IndexIMG="";
			public string Memo="";
			/// <summary>
			/// When true, ng_boardvar holds this board's BoardVar; otherwise systemvar applies.
			/// </summary>
			public bool NewVar=false;
			public int Topic_T=0;
			public int Topic_B=0;
			public string LastPost_Topic="";
			public string LastPost_UserName="";
			public string LastPost_Url="";
			public DateTime LastPost_Time=DateTime.MinValue;
			public string RadioMsg="";
			public DateTime RadioMsgTime=DateTime.MinValue;
		}

		/// <summary>
		/// 版块参数，全局的为 systemvar
		/// </summary>
		public class BoardVar
		{
			public bool MustLogin=false;
			public bool Open_Poll=true;
			public bool Open_Event=true;
			public bool Open_Rec=true;
			public bool open_note=true;
			public int BoardPageSize=20;
			public int BoardPageCount=10;
			public int BoardTitleShow=40;
			public int TopicPageSize=10;
			public int TopicPageCount=10;
			public int ReloadTime=0;
			public int MaxTop=5;
			public int[] ShowIPLen=new int[]{4,4,4,4,4,2};
			public bool[] ShowLocation=new bool[]{true,true,true,true,true,true};
			public bool Can_Html=false;
			public bool Can_NG=true;
			public bool Can_NG_Img=true;
			public bool Can_NG_Flash=false;
			public bool Can_NG_Sound=false;
			public bool Can_NG_Media=false;
			public bool Can_NG_Font=true;
			public bool Can_Emote=true;
			public int Can_Emote_Count=5;
			public bool Can_Smilie=true;
			public bool Can_MsgTell=true;
			public bool Can_EmailTell=false;
			public int Can_PollCount=10;
			public int Can_UpFileSize=200;
			public string Can_UpFileTypes="gif,jpg,png,zip,txt";
			public string DisableWord="";
			public string ReplaceWord="";
		}

		/// <summary>
		/// 登录用户的信息，存放在 Session["Board"]
		/// </summary>
		public class UserInfo
		{
			public string UserName="";
			/// <summary>
			/// Compared with a typed password to skip the database check in sendto.
			/// </summary>
			public string PassWord="";
			public string Email="";
			public int TimeSpan=0;
			/// <summary>
			/// Starts with "|" so a forum id can be found as "|id|", e.g. "|3|7|" contains "|7|".
			/// </summary>
			public string PassForum="|";
			public DateTime LastRead=DateTime.Now;
			public string MyIP="";
			public string MyLocation="";
		}

		/// <summary>
		/// 一次操作所加的金钱、经验、魅力
		/// </summary>
		public class UserValue
		{
			public int money=0;
			public int jy=0;
			public int ml=0;
		}
	}
}
