using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace bbs {
	public abstract class Footer : UserControl {
		protected System.Web.UI.WebControls.HyperLink boardname;
		protected System.Web.UI.WebControls.Label appuser;
		protected System.Web.UI.WebControls.Literal ad;
		protected System.Web.UI.WebControls.HyperLink copyright;
		protected System.Web.UI.WebControls.HyperLink version;
		/// <summary>
		/// The page's own Load has already set ads before this runs, and nothing here touches the
		/// ad literal.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			appuser.Text=var.ng_appuser;
			appuser.Visible=false;
			boardname.Text=var.ng_boardname;
			boardname.NavigateUrl=var.ng_boardurl;
			boardname.Visible=true;
			copyright.Text="TorvoLio.Net";
			copyright.NavigateUrl="http://www.TorvoLio.Net/";
			copyright.Visible=true;
			version.Text=var.ng_version;
			version.NavigateUrl="http://www.TorvoLio.Net/";
			version.Visible=true;
		}
		/// <summary>
		/// This is write-only, and the value goes into the literal as given, so callers pass ready
		/// markup.
		/// </summary>
		public string ads {
			set {
				ad.Text=value;
			}
		}
		override protected void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
