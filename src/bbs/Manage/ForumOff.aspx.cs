namespace bbs.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	public class ForumOff : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox distext;
		protected System.Web.UI.WebControls.TextBox disid;
		protected System.Web.UI.WebControls.TextBox regip;
		protected System.Web.UI.WebControls.TextBox regid;
		protected System.Web.UI.WebControls.Button disnow;
		private manageinc bmm = new manageinc();
		private bool isip;

		private void Page_Load(object sender, System.EventArgs e){
			bmm.CheckUser(false);
			isip = (Request.QueryString["action"] == "ip");
			if (!Page.IsPostBack){
				// Both files store their lists separated by "|". The text boxes show one entry per
				// line.
				DataSet xdoc = new DataSet("Board");
				xdoc.ReadXml(@var.ng_apppath + "images\\xml\\Configs.config");
				DataRow xrow = xdoc.Tables["config"].Rows[0];
				distext.Text = xrow["disip"].ToString().Replace("|", "\n");
				disid.Text = xrow["disid"].ToString().Replace("|", "\n");
				xdoc.Dispose();

				DataSet regxdoc;
				DataRow regxrow;
				regxdoc = new DataSet("Board");
				regxdoc.ReadXml(@var.ng_apppath + "images\\xml\\regconfig.config");
				regxrow = regxdoc.Tables["config"].Rows[0];
				regip.Text = regxrow["disip"].ToString().Replace("|", "\n");
				regid.Text = regxrow["disid"].ToString().Replace("|", "\n");
				regxdoc.Dispose();
			}
		}

		override protected void OnInit(EventArgs e){InitializeComponent();base.OnInit(e);}
		private void InitializeComponent(){this.disnow.Click += new System.EventHandler(this.disng_Click);this.Load += new System.EventHandler(this.Page_Load);}

		private void disng_Click(object sender, System.EventArgs e){
			// "\r" is removed first, so CRLF and LF input both turn into single "|" separators.
			string disiptext = distext.Text.Trim().Replace("\r", "").Replace("\n", "|");
			string disidtext = disid.Text.Trim().Replace("\r", "").Replace("\n", "|");
			string disregiptext = regip.Text.Trim().Replace("\r", "").Replace("\n", "|");
			string disregidtext = regid.Text.Trim().Replace("\r", "").Replace("\n", "|");
			// All four lists are validated before either file is read or written. A bad entry in
			// any list transfers away with nothing changed.
			string[] arrdis = GetDisIP(disiptext);
			string[] disArrayId = GetDisArray(disidtext);
			string[] arrregdis = GetDisIP(disregiptext);
			string[] regdisArrayId = GetDisArray(disregidtext);
			DataSet xdoc = new DataSet("Board");
			// The schema is loaded before the data so the "config" table has its defined columns.
			// WriteXml with IgnoreSchema then writes only the data.
			xdoc.ReadXmlSchema(@var.ng_apppath + "images\\xml\\Configs.xsd");
			xdoc.ReadXml(@var.ng_apppath + "images\\xml\\Configs.config");
			DataRow xrow = xdoc.Tables["config"].Rows[0];
			// The in-memory lists are replaced under the same lock used for the second file, and
			// before the file is written.
			lock (typeof(var)){
				var.ng_disip = arrdis;
				var.ng_disid = disArrayId;
			}
			xrow.BeginEdit();
			xrow["disip"] = disiptext;
			xrow["disid"] = disidtext;
			xrow.EndEdit();
			xdoc.WriteXml(@var.ng_apppath + "images\\xml\\Configs.config", XmlWriteMode.IgnoreSchema);
			xdoc.Dispose();

			DataSet regxdoc;
			DataRow regxrow;
			regxdoc = new DataSet("Board");
			regxdoc.ReadXmlSchema(@var.ng_apppath + "images\\xml\\regconfig.xsd");
			regxdoc.ReadXml(@var.ng_apppath + "images\\xml\\regconfig.config");
			regxrow = regxdoc.Tables["config"].Rows[0];
			lock (typeof(var)){
				var.ng_regdisip = arrregdis;
				var.ng_regdisid = regdisArrayId;
			}
			regxrow.BeginEdit();
			regxrow["disip"] = disregiptext;
			regxrow["disid"] = disregidtext;
			regxrow.EndEdit();
			regxdoc.WriteXml(@var.ng_apppath + "images\\xml\\regconfig.config", XmlWriteMode.IgnoreSchema);
			regxdoc.Dispose();

			bmm.AddLog_Manage("成功更新论坛访问设置");
			Server.Transfer("Info.aspx?msg=成功更新论坛访问设置");
		}
		/// <summary>
		/// Returns the non-empty names. When every entry is blank, Split on "" gives a one-element
		/// array holding an empty string.
		/// </summary>
		private string[] GetDisArray(string v){
			string s = "";
			string[] arr = v.Split('|');
			inc bin = new inc();
			foreach (string arrsplit in arr){
				string disusername = arrsplit.Trim();
				if (disusername != ""){
					if (disusername == "访客"){
						Server.Transfer("Info.aspx?v=err&msg=请不要使用“访客”字样作为用户名");
						return null;
					}
					// bin.GetLength must give a value from 2 to 12.
					int strlenth = bin.GetLength(disusername);
					if (strlenth < 2){
						Server.Transfer("Info.aspx?v=err&msg=您填写的用户名太短，不能少于2个字符（1个汉字）");
						return null;
					}
					else if (strlenth > 12){
						Server.Transfer("Info.aspx?v=err&msg=您填写的用户名太长，不能超过12个字符（6个汉字）");
						return null;
					}
					// A single space inside a name is allowed, but two in a row are rejected.
					if (disusername.IndexOf("  ") != -1){
						Server.Transfer("Info.aspx?v=err&msg=用户名中不允许使用连续空格");
						return null;
					}
					for (int i = 0; i < disusername.Length; i++){
						int strasc = (int) disusername[i];
						if (disusername[i] != ' '){
							// Allowed codes are 19968 to 40870 (CJK ideographs), 48 to 57
							// (digits), 64 to 90 ('@' and A–Z), 97 to 122 (a–z), 46 ('.') and 42
							// ('*'), plus a space.
							if (strasc < 19968 || strasc > 40870){
								if (strasc < 48 || strasc > 57){
									if (strasc < 64 || strasc > 90){
										if (strasc < 97 || strasc > 122){
											if (strasc != 46 && strasc != 42){
												Server.Transfer("Info.aspx?v=err&msg=用户名非法。用户名只能使用中文、英文字母、数字、点号和不连续空格或通配符*");
												return null;
											}
										}
									}
								}
							}
						}
					}
					s += "|" + disusername;
				}
			}
			if (s != ""){
				s = s.Substring(1);
			}
			return s.Split('|');
		}

		/// <summary>
		/// Only checks characters: digits, '.', '*' and space. It does not check the number or
		/// range of the parts. Blank entries are dropped, the same way GetDisArray drops them.
		/// </summary>
		private string[] GetDisIP(string v){
			string s = "";
			string[] arr = v.Split('|');
			inc bin = new inc();
			foreach (string arrsplit in arr){
				string disip = arrsplit.Trim();
				if (disip != ""){
					for (int i = 0; i < disip.Length; i++){
						int strasc = (int) disip[i];
						if (disip[i] != ' ' && disip[i] != '.' && disip[i] != '*'){
							if (strasc < 48 || strasc > 57){
								Server.Transfer("Info.aspx?v=err&msg=IP格式非法。只能使用数字、点号和通配符*");
								return null;
							}
						}
					}
					s += "|" + disip;
				}
			}
			if (s != ""){
				s = s.Substring(1);
			}
			return s.Split('|');
		}
	}
}
