using System;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace bbs
{
    public class MessAdd : System.Web.UI.Page
    {
        
        protected System.Web.UI.WebControls.TextBox towho;
        protected System.Web.UI.WebControls.TextBox msgtitle;
        protected System.Web.UI.WebControls.TextBox msgtext;
        protected System.Web.UI.WebControls.Button msgsend;
        protected System.Web.UI.WebControls.DropDownList friendlist;
        protected System.Web.UI.WebControls.Table Table2;
        protected System.Web.UI.WebControls.Literal iecss;
        protected System.Web.UI.WebControls.Literal ietitle;
        protected System.Web.UI.WebControls.Table Table1;
        protected System.Web.UI.WebControls.Label msg;
		private var.UserInfo info;
        protected System.Web.UI.WebControls.CheckBox copymsg;
        protected Header myheader;
        protected Footer myfooter;

        private inc bic=new inc();
		private int timespan;

        private void Page_Load(object sender, System.EventArgs e)
        {
            #region 检测身份
            if(Session["Board"]==null)
            {
                    Server.Transfer("Errors.aspx?p=false&v=发送短消息&msg=您必须先登录才能发送短消息");

                myheader.user="访客";
            }
            else
            {
                info=(var.UserInfo)Session["Board"];
                myheader.user=info.UserName;
		    }
            #endregion

		    #region 设置时差
		    if(Session["Board"]==null)
			    timespan=var.ng_timespan;
		    else
			    timespan=info.TimeSpan;
		    #endregion

            #region 设置皮肤等公用头文件信息
            string skin=var.ng_defaultskin;
            iecss.Text = "<link href=\"skin/" + Server.UrlEncode(skin) + "/style.css\" type=\"text/css\" rel=\"stylesheet\">";
            ietitle.Text=var.ng_boardname;

            myheader.info="<a href=\"Messages.aspx\" class=\"i_pluscolor\">我的短信</a>";
            myheader.logourl=var.ng_logo;
            myheader.ads=var.ng_ads_header;
            myfooter.ads=var.ng_ads_footer;
            #endregion

            if(!this.Page.IsPostBack)
            {
                bic.OnlineUp(false,info.UserName,"撰写论坛短消息");

                towho.Text=Request.QueryString["to"];
                Table2.Visible = false;

                msgtitle.Text=Request.QueryString["msgtitle"];
                msgtext.Text=Request.QueryString["msgtext"];

                OleDbConnection conn=new OleDbConnection(var.ng_conn);
                conn.Open();
                OleDbCommand olecmd=new OleDbCommand("select [friendlist] from [ng_user] where [username]=?",conn);
                olecmd.Parameters.Add(new OleDbParameter("username",OleDbType.VarWChar,12,"username"));
                olecmd.Parameters["username"].Value=info.UserName;

                OleDbDataReader myrs=olecmd.ExecuteReader();
                if(myrs.Read())
                {
                    if(myrs["friendlist"].ToString()!="")
                    {
                        friendlist.DataSource=myrs["friendlist"].ToString().Split(',');
                        friendlist.DataBind();
                        friendlist.Items.Insert(0,new ListItem("好友名单",""));
                    }

                    myrs.Close();
                    conn.Close();
                }
                else
                {
                    myrs.Close();
                    conn.Close();
                    Server.Transfer("Errors.aspx?p=false&v=发送短消息&msg=无法在数据库中找到您的用户名");
                }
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
            this.msgsend.Click += new System.EventHandler(this.msgsend_Click);

        }
        #endregion

        private void msgsend_Click(object sender,EventArgs e)
        {
		    string towho=this.towho.Text.Trim();

	   	    if(towho=="")
		        Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=收件人不能为空");

		    if(towho=="访客")
		        Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=收件人不能为访客");

		    if(bic.GetLength(towho)>64)
		        Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=收件人列表的长度超出了最大限度");

		    string msgtitle=this.msgtitle.Text.Trim();

		    if(msgtitle=="")
		        Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=短消息标题不能为空");

		    if(bic.GetLength(msgtitle)>80)
		        Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=短消息的标题的长度不能超过40个汉字");

		    string msgtext=this.msgtext.Text.Trim();

		    if(msgtext=="")
		        Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=短消息内容不能为空");


		    string[] ToUserList = towho.Split(',');
		    if(ToUserList.Length>5)
			    Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg=收件人最多为5个");

		    OleDbConnection conn=new OleDbConnection(var.ng_conn);
		    conn.Open();

		    string re=bic.sendmsg(msgtitle,msgtext,info.UserName,ToUserList,conn,copymsg.Checked);
		    if(re[0]=='~')
		    {
			    conn.Close();
			    Response.Redirect("Errors.aspx?p=false&v=发送短消息&msg="+ re.Substring(1));
		    }
		    else
		    {
			    conn.Close();
			    msg.Text=re;

		    }
		    Table1.Visible = false;
		    Table2.Visible = true;

        }

    }
}
