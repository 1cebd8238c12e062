using System;

namespace bbs.shop
{
    /// <summary>
    ///		Summary description for footer.
    /// </summary>
    public class footer : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Label boardname;
        protected System.Web.UI.WebControls.HyperLink copyright;
        protected System.Web.UI.WebControls.HyperLink version;

        /// <summary>
        /// Runs on every request, postbacks included. Each control is set to Visible = true here,
        /// so it shows whatever its markup sets.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            boardname.Text = @var.ng_boardname;
            boardname.Visible=true;

            copyright.Text = "TorvoLio.Net";
            copyright.NavigateUrl = "http://www.TorvoLio.example/";
            copyright.Visible=true;

            version.Text = @var.ng_version;
            version.NavigateUrl = "http://www.TorvoLio.example/";
            version.Visible = true;
        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
    }
}
