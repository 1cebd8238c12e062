using System; 
using System.Data; 
using System.Data.OleDb; 
using System.Text;
using System.Text.RegularExpressions;
using System.Web; 
using System.IO;
using System.Net.Sockets;
using System.Web.SessionState; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls; 
using bbs;

namespace bbs{ 
///站内消息系统之发送ICQ消息页面

public class NowICQMsg : System.Web.UI.Page{
	protected System.Web.UI.WebControls.Literal iecss;
	protected System.Web.UI.WebControls.Literal ietitle;
	protected System.Web.UI.WebControls.Label msg;
	protected System.Web.UI.WebControls.Literal tabletitle;
	inc bic=new inc();
	protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenpassword;	
	var.UserInfo info;
	protected System.Web.UI.WebControls.Label icqno;
	bool logined;
	protected System.Web.UI.WebControls.TextBox icq_username;
	protected System.Web.UI.WebControls.TextBox icq_password;
	protected System.Web.UI.WebControls.Table Table1;
	protected System.Web.UI.WebControls.Table Table2;
	protected System.Web.UI.WebControls.Button sendicqmsg;
	protected System.Web.UI.WebControls.TextBox icq_msg;
	string icqnum;

    private void Page_Load(object sender, System.EventArgs e){
		if(Session["NowBoard"]==null){		
			logined=false;
			bic.OnlineUp(true,Session.SessionID,"发送ICQ消息");
		}else{
			logined=true;
			info=(var.UserInfo)Session["NowBoard"];
			bic.OnlineUp(false,info.UserName,"发送ICQ消息");
		}

		//获得默认皮肤
		string skins=var.ng_defaultskin;
		iecss.Text="<link href=\"skin/"+Server.UrlEncode(skins)+"/style.css\" type=\"text/css\" rel=\"stylesheet\">";
		ietitle.Text=var.ng_boardname;
		tabletitle.Text=var.ng_boardname;
		
		//检查ICQ号输入格式是否正确
		icqnum=Request.QueryString["to"];
		if(icqnum==null||icqnum==""||icqnum.Replace(" ","")==""){
			// Server.Transfer ends the current request, so nothing below it runs for an empty
			// "to".
			Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg=请指定将要发送信息的ICQ号码");
		}
		icqnum=icqnum.Replace(" ","");
		// Spaces are removed first, so "12 345 67" passes as 1234567. Only 5 to 15 digits are
		// accepted.
		Regex r=new Regex(@"^[0-9]{5,15}$");
		if(!r.IsMatch(icqnum)){
			Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg=你指定的ICQ号码不是一个有效的号码");
		}

		// The result table stays hidden until a send completes.
		if(!Page.IsPostBack){
			Table2.Visible=false;
			icqno.Text=icqnum;
			if(logined){
				icq_username.Text=info.UserName;
			}else{
				icq_username.Text="客人";
			}	
		}		
    }
    override protected void OnInit(EventArgs e)
    {
        // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
        InitializeComponent();
        base.OnInit(e);
    }
    
    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {    
        this.sendicqmsg.Click += new System.EventHandler(this.sendicqmsg_Click);
		this.Load += new System.EventHandler(this.Page_Load);
    }

	private void sendicqmsg_Click(object sender, System.EventArgs e){
		string un=icq_username.Text.Trim();
		
		// An empty string means the name is valid.
		string errmsg=bic.CheckUserName(un,false);
		if(errmsg!=""){
			Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg="+errmsg);
		}
		string pw=icq_password.Text.Trim();
		// The password is checked only when the typed name differs from the logged-in user, or
		// when no one is logged in.
		bool sessionuser=logined && un==info.UserName;
		if(!sessionuser){
			string errmsg1=bic.CheckPassWord(pw,false);
			if(errmsg1!=""){
				Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg="+errmsg1);
			}
		}
		string td=icq_msg.Text.Trim();
		if(td==""){
			Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg=ICQ消息不能为空");
		}
		string fusremail="";
		if(!sessionuser){
			//此用户未登陆，判断用户名和密码合法性
			OleDbConnection conn=new OleDbConnection(var.ng_conn);
			conn.Open();
			OleDbCommand ocmd=new OleDbCommand("select [now_username],[now_password],[emailaddress],[ipaddress] from [reguser] where [now_username]=?",conn);
			ocmd.Parameters.Add(new OleDbParameter("now_username", OleDbType.VarWChar,12,"now_username"));
			ocmd.Parameters["now_username"].Value=un;		
			OleDbDataReader odr=ocmd.ExecuteReader();		
			if(odr.Read()){
				// The stored password is compared against pw encoded with the row's own ipaddress
				// value.
				if(bic.encodePWD(pw,odr["ipaddress"].ToString())==odr["now_password"].ToString()){
					// Takes the user name as stored in the row, not as typed.
					un=odr["now_username"].ToString();
					fusremail=odr["emailaddress"].ToString();
					odr.Close();
					conn.Close();
					conn.Dispose();
				}else{
					odr.Close();
					conn.Close();
					conn.Dispose();
					Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg=你的密码不正确");
				}
			}else{
				odr.Close();
				conn.Close();
				conn.Dispose();
				Server.Transfer("NowError.aspx?p=false&v=发送ICQ消息&msg=你所填写的用户名不存在");
			}
		}else{
			//此用户已登陆
			fusremail=info.Email;
		}

		// The "to" value is appended without UrlEncode because the regex above limits it to
		// digits.
		string s="from="+Server.UrlEncode(un)+"&fromemail="+Server.UrlEncode(fusremail)+"&subject="+Server.UrlEncode("这是“"+var.ng_boardname+"”的网友给你发送的消息")+"&body="
				+Server.UrlEncode(td)+"&to="+icqnum;
		string str="POST /scripts/WWPMsg.dll HTTP/1.1\r\n";
		str=str+"Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg,"; 
		str=str+" application/vnd.ms-excel,";
		str=str+" application/msword, application/vnd.ms-powerpoint, */*\r\n";
		str=str+"Accept-Language: zh-cn\r\n";
		str=str+"Content-Type: application/x-www-form-urlencoded\r\n";
		str=str+"Accept-Encoding: gzip, deflate\r\n";
		str=str+"User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2)\r\n";
		str=str+"Host: wwp.icq.com\r\n";
		// s.Length counts characters, and this equals the byte count because every part of s is
		// ASCII after URL encoding.
		str=str+"Content-Length: "+s.Length+"\r\n";
		str=str+"Connection: Keep-Alive\r\n\r\n";
		str=str+s+"\r\n\r\n";
		byte[] sedbyte=System.Text.Encoding.Default.GetBytes(str.ToCharArray());
		try{
			TcpClient tc=new TcpClient();
			tc.Connect("wwp.icq.com",80);
			Stream ns=tc.GetStream();
			ns.Write(sedbyte,0,sedbyte.Length);

			//接收数据
			StreamReader sr=new StreamReader(tc.GetStream(),System.Text.Encoding.Default);
			// Only the first response line is read. Any line containing "OK" counts as success.
			string strr=sr.ReadLine();
			sr.Close();
			if(strr.IndexOf("OK")!=-1){
				msg.Text="ICQ消息发送成功";
			}else{
				msg.Text="ICQ消息发送不成功";
			}
			
			ns.Close();
			tc.Close();
		}catch{
			msg.Text="连接ICQ服务器超时，未能执行发送任务";			
		}

		Table1.Visible=false;
		Table2.Visible=true;
	}
}
}
