using Microsoft.VisualBasic;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace bbs
{
	/// <summary>
	/// This class is the base class in the application, 
	/// and provides common functions for other pages.
	/// </summary>
	public class BasePage : System.Web.UI.Page
	{
		#region Constructor ==========================================
		public BasePage() {
		}
		#endregion
		#region Methods ==============================================
		/// <summary>
		/// check if user has already logged in
		/// </summary>
		/// <returns>
		/// if user has logged in, return UserInfo
		/// else return redirect to login screen
		/// </returns>
		public UserInfo LoginCheck()
		{
			// Response.Redirect with a single argument ends the current request, so a caller only
			// gets a value back when the session holds a UserInfo.
			UserInfo objUserInfo =default( UserInfo);
			// check if user has logged
			if (Microsoft.VisualBasic.Information.IsNothing(Session["UserInfo"])) {
				// redirect to login screen
				Response.Redirect("login.aspx");
			} else {
				// set UserInfo for this method return
				objUserInfo = (UserInfo) Session["UserInfo"];
			}
			// return UserInfo
			return objUserInfo;
		}
		#endregion
	}
}
