namespace bbs {
	/// <summary>
	/// Summary description of UserInfo.
	/// </summary>
    public class UserInfo
    {

        #region Properties ===========================================

        /// <summary>
        /// The four properties are plain strings with no checks; each stays null until set.
        /// </summary>
        public string Account
        {
            set { _account = value; }
            get { return _account; }
        }


        public string User_Id
        {
            set { _user_id = value; }
            get { return _user_id; }
        }


        /// <summary>
        /// The value is kept exactly as assigned.
        /// </summary>
        public string Password
        {
            set { _password = value; }
            get { return _password; }
        }


        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        #endregion

        #region Fields ===============================================
        private string _account;
        private string _user_id;
        private string _password;
        private string _name;
        #endregion

    }
}
