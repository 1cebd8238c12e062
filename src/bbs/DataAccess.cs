using System;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using System.Web;

namespace bbs
{
	/// <summary>
	/// This class provides methods for accessing database .
	/// </summary>
	public class DataAccess
	{
		#region Contructor
		public DataAccess()
		{
		}
		#endregion
		#region DataAccessMethods
		/// <summary>
		/// to login
		/// </summary>
		/// <param name="account">user account</param>
		/// <param name="password">user password</param>
		/// <returns>
		/// if login successully,return UserInfo;
		/// else return nothing
		/// </returns>
		public UserInfo Login(string account, string password) {
			// Reads the connection string from Application["ConnectStrings"], which must be set
			// before this is called. Returns null when no row matches.
			OleDbCommand objOleDbCommand;
			OleDbConnection objOleDbConnection;
			OleDbDataReader objOleDbDataReader;
			// to store and return UserInfo
			UserInfo objUserInfo =default( UserInfo);
			string strConnection = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(HttpContext.Current.Application["ConnectStrings"]);
			string strSQL;
			// The ? placeholders are positional. The names given to AddWithValue are not used for
			// binding, so account must be added before password.
			strSQL = "SELECT * FROM USR WHERE ACCOUNT=? AND PASSWORD=?";
			// create database connection object and pass initial parameters
			objOleDbConnection = new OleDbConnection(strConnection);
			// open database connection
			objOleDbConnection.Open();
			try {
				// create database command object and pass initial parameters
				objOleDbCommand = new OleDbCommand(strSQL, objOleDbConnection);
				// Null arguments become DBNull. Comparing a column with NULL matches no row, so a
				// null account or password yields null.
				objOleDbCommand.Parameters.AddWithValue("ACCOUNT", (object)account ?? DBNull.Value);
				objOleDbCommand.Parameters.AddWithValue("PASSWORD", (object)password ?? DBNull.Value);
				// execute database
				objOleDbDataReader = objOleDbCommand.ExecuteReader();
				// Only the first matching row is used.
				if (objOleDbDataReader.Read()) {
					objUserInfo = new UserInfo();
					// set objUserInfo's attributes 
					objUserInfo.Account = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(objOleDbDataReader["account"]);
					objUserInfo.User_Id = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(objOleDbDataReader["user_id"]);
					objUserInfo.Password = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(objOleDbDataReader["password"]);
					objUserInfo.Name = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(objOleDbDataReader["name"]);
				}
				objOleDbDataReader.Close();
			} finally {
				// close database connection
				objOleDbConnection.Close();
			}
			// return objUserInfo
			return objUserInfo;
		}
		/// <summary>
		/// to get Message DataSet from database
		/// </summary>
		public DataSet getMessageDataSet() {
			OleDbConnection objOleDbConnection;
			OleDbDataAdapter objOleDbDataAdapter;
			DataSet objDataSet;
			string strConnection = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(HttpContext.Current.Application["ConnectStrings"]);
			// Each message is joined to its author's name, newest first.
			string strSelectCmd = "SELECT SUBJECT,MESSAGE,TIME_STAMP,NAME FROM BOARD,USR WHERE BOARD.USER_ID=USR.USER_ID ORDER BY TIME_STAMP DESC";
			// create database connection object and pass initial parameters
			objOleDbConnection = new OleDbConnection(strConnection);
			// open database connection
			objOleDbConnection.Open();
			// create data adpater object and pass initial parameters
			objOleDbDataAdapter = new OleDbDataAdapter(strSelectCmd, objOleDbConnection);
			// create DataSet
			objDataSet = new DataSet();
			// fill data to DataSet
			objOleDbDataAdapter.Fill(objDataSet, "MessageTable");
			// close database connection
			objOleDbConnection.Close();
			return objDataSet;
		}
		/// <summary>
		/// to post message into database
		/// </summary>
		/// <param name="subject">message subject</param>
		/// <param name="message">message</param>
		/// <param name="user_id">user id</param>
		public void postMessage(string subject, string message, string user_id) {
			// Loads the whole BOARD table so that OleDbCommandBuilder can derive an INSERT from
			// the adapter's SELECT. MESSAGE_ID is a yyyyMMddHHmmss stamp followed by the last 5
			// characters of user_id, left-padded with zeros: "42" becomes "00042", and "1234567"
			// becomes "34567".
			OleDbCommandBuilder objOleDbCommandBuilder;
			OleDbConnection objOleDbConnection;
			OleDbDataAdapter objOleDbDataAdapter;
			DataRow objDataRow;
			DataSet objDataSet;
			DataTable objDataTable;
			string strConnection = Microsoft.VisualBasic.CompilerServices.StringType.FromObject(HttpContext.Current.Application["ConnectStrings"]);
			string strSelectCmd = "SELECT * FROM BOARD";
			objOleDbConnection = new OleDbConnection(strConnection);
			// open database connection
			objOleDbConnection.Open();
			objOleDbDataAdapter = new OleDbDataAdapter(strSelectCmd, objOleDbConnection);
			// fill data to DataSet
			objDataSet = new DataSet();
			objOleDbDataAdapter.Fill(objDataSet, "board");
			// close database connection
			objOleDbConnection.Close();
			// create DataTable
			objDataTable = objDataSet.Tables["board"];
			// create DataRow
			objDataRow = objDataTable.NewRow();
			// set objDataRow's fields
			objDataRow["MESSAGE_ID"] = Microsoft.VisualBasic.Strings.Format(DateTime.Now, "yyyyMMddHHmmss") + Microsoft.VisualBasic.Strings.Right("00000" + user_id, 5);
			objDataRow["USER_ID"] = user_id;
			objDataRow["SUBJECT"] = subject;
			objDataRow["MESSAGE"] = message;
			objDataRow["TIME_STAMP"] = Microsoft.VisualBasic.CompilerServices.StringType.FromDate(DateTime.Now);
			// add objDataRow into board table
			objDataTable.Rows.Add(objDataRow);
			// create DataCommandBuilder
			objOleDbCommandBuilder = new OleDbCommandBuilder(objOleDbDataAdapter);
			// get insert command
			objOleDbDataAdapter.InsertCommand = objOleDbCommandBuilder.GetInsertCommand();
			// open database connection
			objOleDbConnection.Open();
			// update objDataTable
			objOleDbDataAdapter.Update(objDataSet, "board");
			// close database connection
			objOleDbConnection.Close();
		}
		#endregion
	}
}
