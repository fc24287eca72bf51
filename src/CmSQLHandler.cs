/*
 * Holds the connection settings for the CMSQL SQL Server database and manages one SqlConnection
 * built from them. getHandler lazily creates a single shared instance from App.config. Callers
 * then call connect, use getConnection, and call disconnect when finished. connect reuses a
 * connection that is already open and otherwise builds a new one. If the open fails, it shows a
 * message box and throws a general Exception. Dispose only closes the connection.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data.SqlClient;
using System.Windows.Forms;

internal class CmSQLHandler : IDisposable
{
	//Connection data
	private string dataSource;
	private string database;
	private string userID;
	private string password;
	//sql connection
	private SqlConnection connection;
	
	public CmSQLHandler(string dataSource, string database, string userID, string password)
	{
		this.dataSource=dataSource;
		this.database=database;
		this.userID=userID;
		this.password=password;
		this.connection=null;
	}

	public CmSQLHandler()
	{
		string str = "";
		this.dataSource=str;
		this.database=str;
		this.userID=str;
		this.password=str;
		this.connection=null;
	}

	//the one shared handler
	private static CmSQLHandler handler;
	/// <summary>
	/// Serializes getHandler so that simultaneous first calls still build only one handler.
	/// </summary>
	private static readonly object handlerLock = new object();

	/// <summary>
	/// The one shared handler, built from the CMSQL connection settings in the program's
	/// App.config.
	/// </summary>
	public static CmSQLHandler getHandler()
	{
		lock (handlerLock)
		{
			// Settings are read only once, on the first call. Because the handler is cached, later
			// config changes are not seen, and a missing key leaves that field null.
			if (handler == null)
			{
				NameValueCollection settings = ConfigurationManager.AppSettings;
				handler = new CmSQLHandler(settings["CMSQLDataSource"], settings["CMSQLDatabase"], settings["CMSQLUserID"], settings["CMSQLPassword"]);
			}
			return handler;
		}
	}

	private void finalize()
	{
		disconnect();
	}

	public bool connected()
	{
		// Any state other than Open (closed, broken or connecting) counts as not connected, so
		// connect will rebuild the connection.
		return connection != null && connection.State.ToString() == "Open";
	}

	public void connect()
	{
		if (!connected()) 
		{
			string userPass;
			// Only the exact spellings "trusted" and "TRUSTED" select Windows integrated security,
			// and in that case the password is not used.
			if (userID != "trusted" && userID != "TRUSTED")
			{
				userPass = "Data Source=\"" + dataSource + "\";"
										+ "Initial Catalog=\"" + database + "\";"
										+ "User ID=\"" + userID + "\"; Password=\"" + password + "\";";
			}
			else
			{
				userPass = "Data Source=\"" + dataSource + "\";"
										+ "Initial Catalog=\"" + database + "\";"
										+ "Integrated Security=SSPI;";
			}

			// The previous connection, which is not open at this point, is disposed before it is
			// replaced.
			if (connection != null) connection.Dispose();
			connection = new SqlConnection(userPass);
			try {
				connection.Open();
			} catch (Exception e) {
				// The message shows the connection string without the password.
				SqlConnectionStringBuilder shown = new SqlConnectionStringBuilder(connection.ConnectionString);
				shown.Remove("Password");
				MessageBox.Show("There was an error connecting to CMSQL using " + shown.ConnectionString.ToString() + ";Please exit. Then ensure Lytec is running and connection info is good and try again", "Connection Error", MessageBoxButtons.OK);
				// The new exception keeps only the message text of the original error.
				throw new Exception("There was a connection problem. Error: " + e.Message);
			}
		}
	}
	
	public void disconnect()
	{
		if (connection != null) 
		{
			try {
				// Errors from Close are swallowed. The connection object is kept so that a later
				// connect can dispose and replace it.
				connection.Close();
			} catch (Exception) {}
		}

	}
	
	public SqlConnection getConnection()
	{
		return connection;
	}

	/// <summary>
	/// Only the disposing path closes the connection. There is no finalizer, so the false case does
	/// nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposing)
		{
			finalize();
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
