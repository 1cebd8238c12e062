namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using System.IO;
	using System.Security.Cryptography;
	using System.Text;//编码时要用到

	/// <summary>
	///		GetEmail 的摘要说明。
	/// </summary>
	public class GetEmail : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList usertype;
		protected System.Web.UI.HtmlControls.HtmlInputHidden r_selftext;
		protected System.Web.UI.WebControls.Button getnow;
		protected System.Web.UI.WebControls.Literal msg;
		protected System.Web.UI.WebControls.LinkButton delfile;

		private manageinc bmm = new manageinc();

		private void Page_Load(object sender, System.EventArgs e)
		{
			bmm.CheckUser(false);
			if(!this.Page.IsPostBack)
			{
				this.delfile.Visible=false;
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
			this.getnow.Click += new System.EventHandler(this.getnow_Click);
			this.delfile.Click += new System.EventHandler(this.delfile_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void getnow_Click(object sender, System.EventArgs e)
		{
			//数字代码比较表
			if(obj.MyObj==null)
			{
				// The label-to-code table is built once and shared through obj.MyObj. Dropdown
				// values must equal these labels exactly, or the export stops with the default
				// message.
				System.Collections.Hashtable mytable=new System.Collections.Hashtable(20,0.5f);
				mytable.Add("请选择一个分类",0);
				mytable.Add("自定义导出名单",1);
				mytable.Add("所有用户",2);
				mytable.Add("坛主",3);
				mytable.Add("总版主",4);
				mytable.Add("版主",5);
				mytable.Add("认证用户",6);
				mytable.Add("禁止发言用户",7);
				mytable.Add("屏蔽发言用户",8);
				//分配或覆盖
				obj.MyObj=mytable;
			}

			//导出失败的消息重置
			this.msg.Text="没有符合条件的用户";
			// msg is set before any check, so every early return leaves "no matching user" on the
			// page.
			string mykey=this.usertype.SelectedItem.Value;
			if(mykey==null || obj.MyObj[mykey]==null)
			{
				return;
			}
			string sqlwhere;
			string[] names=null;
			//数字代码比较
			switch(((int) obj.MyObj[mykey]))
			{
				#region 服务端处理分类情况
				case 0:
					this.msg.Text="请选择一个分类";
					return;
				case 1:
					//自定义一个名单的情况处理
					string mytext=this.r_selftext.Value.Trim();
					if(mytext=="")
					{
						return;
					}
					else
					{
						// Each name gets one ? placeholder, so "a,b,c" gives in (?,?,?) and the
						// names are bound as parameters. Names are not trimmed, so " b" must match
						// a stored name exactly.
						names=mytext.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				case 2:
					// An empty filter exports every row of reguser, and names stays null.
					sqlwhere="";
					break;
				case 3:
					if(var.list_tz=="")
					{
						return;
					}
					else
					{
						names=var.list_tz.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				case 4:
					if(var.list_zbz=="")
					{
						return;
					}
					else
					{
						names=var.list_zbz.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				case 5:
					if(var.list_bz=="")
					{
						return;
					}
					else
					{
						names=var.list_bz.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				case 6:
					if(var.list_rz=="")
					{
						return;
					}
					else
					{
						names=var.list_rz.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				case 7:
					if(var.list_disnew=="")
					{
						return;
					}
					else
					{
						names=var.list_disnew.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				case 8:
					if(var.list_disall=="")
					{
						return;
					}
					else
					{
						names=var.list_disall.Split(',');
						sqlwhere=" where [now_username] in (" + MakeHolders(names.Length) + ")";
						break;
					}
				default:
					return;
				#endregion
			}

			//开始从数据库导出Email地址
			DataSet MyDataSet = new DataSet();
			OleDbConnection MyConn = new OleDbConnection(var.ng_conn);
			MyConn.Open();
			OleDbDataAdapter myAdapter = new OleDbDataAdapter();
			//定义数据集
			myAdapter.SelectCommand = new OleDbCommand("select [now_username],[emailaddress] from [reguser]" 
				+ sqlwhere + " order by [now_username]",MyConn);
			// Parameters are added in the same order as the placeholders they fill.
			if(names!=null)
			{
				for(int pi=0;pi<names.Length;pi++)
				{
					myAdapter.SelectCommand.Parameters.Add(new OleDbParameter("u" + pi, names[pi]));
				}
			}
			myAdapter.Fill(MyDataSet,"reguser");
			myAdapter.Dispose();
			MyConn.Close();
			MyConn.Dispose();

			StringBuilder strbu=new StringBuilder("");
			int j=0;
			//遍历所有Email地址
			foreach(DataRow _addr in MyDataSet.Tables["reguser"].Rows)
			{
				// The running number j, from 0, goes in the third column. Each line ends with a
				// comma, which leaves the fourth column empty.
				strbu.Append(_addr["now_username"] + "," + _addr["emailaddress"] + "," + j +",\r\n");
				j++;
			}
			//判断如果没有记录，就退出
			string strmsg=strbu.ToString().Trim();
			if(strmsg=="")
			{
				return;
			}

			//生成随机文件
			string myfilename="NB" + NextFileNumber() + ".csv";
			//自动建目录
			if(!Directory.Exists(var.ng_apppath + "bbslib\\emaillist\\"))
			{
				//如果目录不存在
				Directory.CreateDirectory(var.ng_apppath + "bbslib\\emaillist\\");
			}
			//生成一个csv文件中
			StreamWriter objwrite = new StreamWriter(var.ng_apppath + "bbslib\\emaillist\\" + myfilename,false,Encoding.GetEncoding("gb2312"));
			// The header row comes first. gb2312 is used for the Chinese header and names.
			objwrite.Write("姓名,电子邮件地址,foxaddrID,foxaddrListMembers\r\n" + strmsg);
			objwrite.Close();

			//成功的消息重置
			this.msg.Text="Email地址已经导出，请<a target=\"_blank\" href=\"../bbslib/emaillist/" + myfilename + "\">点击此处下载</a>";
			this.delfile.Visible=true;
			// The name is kept in view state so that delfile removes only the file exported from
			// this page.
			this.ViewState["filename"]=myfilename;
		}

		/// <summary>
		/// Joins count question marks with commas; for example, 3 gives "?,?,?" and 0 gives "".
		/// </summary>
		private string MakeHolders(int count)
		{
			//生成参数占位符
			StringBuilder strholders=new StringBuilder("");
			for(int i=0;i<count;i++)
			{
				if(i>0)
				{
					strholders.Append(",");
				}
				strholders.Append("?");
			}
			return strholders.ToString();
		}

		private string NextFileNumber()
		{
			//随机数发生器：128 位的随机数，文件名猜不到（此目录不需登录就能访问）
			byte[] buf=new byte[16];
			using(RandomNumberGenerator rng=RandomNumberGenerator.Create())
			{
				rng.GetBytes(buf);
			}
			// BitConverter gives "0A-1B-..."; removing the dashes leaves 32 uppercase hex
			// characters.
			return BitConverter.ToString(buf).Replace("-","");
		}

		/// <summary>
		/// Only the file named in this page's view state is touched.
		/// </summary>
		private void delfile_Click(object sender, System.EventArgs e)
		{
			//删除最后一个名单
			if(File.Exists(var.ng_apppath + "bbslib\\emaillist\\" + this.ViewState["filename"]))
			{
				//如果文件存在，就只删除这个文件（目录里可能还有其他管理员导出的名单）
				File.Delete(var.ng_apppath + "bbslib\\emaillist\\" + this.ViewState["filename"]);
				Response.Redirect("GetEmail.aspx");
			}
			else
			{
				//不存在
				Server.Transfer("Info.aspx?v=err&msg=文件未找到，可能多个管理员同时操作发生错误");
			}
		}
	}
}
