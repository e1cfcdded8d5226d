/*
 * Records a message or exception as a text block appended to a log file whose name is built from a
 * setting and the current time. Depending on settings read once at type load, it then passes the
 * entry to a replaceable database delegate and e-mails it. Every public entry point fills in any
 * missing machine and application names from cached values and funnels into the six-argument
 * LogMessage. That method returns the result of the last store that ran: 0 from the file, the
 * delegate's value from the database, or -1 on failure. Exceptions are expanded into text, SQL
 * Server errors one by one, and web requests are dumped with parameters, body and session as a
 * separate entry.
 */
using System;
using System.IO;
using System.Reflection.Emit;
using System.Text;
using System.Runtime.Serialization.Formatters.Soap;
using System.Security.Cryptography;
using System.Data.Common;
using System.Data.SqlClient;

namespace Zennotia.CalApp.Common
{
	/// <summary>
	/// Generates logs of errors and other messages from anywhere in the program.
	/// </summary>
	public class MessageLog
	{
		/// <summary>
		/// Audience of an entry. It is written into the log text by its name, so renaming a member
		/// changes what new entries show.
		/// </summary>
		public enum LogEntryType
		{
			DeveloperInterest,
			AdministratorInterest
		} ;

		/// <summary>
		/// Urgency of an entry, lowest first. Like the type, it is written by name, not by number.
		/// </summary>
		public enum LogEntryPriority
		{
			Information,
			Low,
			Medium,
			High,
			Urgent
		} ;


		/// <summary>
		/// Signature of a database store. It receives the same fields as the text log plus optional
		/// binary data, and its return value becomes the result of LogMessage.
		/// </summary>
		public delegate int LogDelegate(
			string sourceComputer,
			string sourceApplication,
			LogEntryType type,
			LogEntryPriority priority,
			string message,
			byte[] data );

		/// <summary>
		/// The getter never returns null: until a delegate is assigned, it returns one bound to
		/// DefaultLogToDB, which throws. With database saving enabled, each entry then records that
		/// exception in the text file and returns -1. Assigning null restores this default.
		/// </summary>
		public static LogDelegate LogToDB
		{
			get
			{
				if ( logToDB == null )
				{
					return new LogDelegate( MessageLog.DefaultLogToDB );
				}
				return logToDB;
			}
			set
			{
				logToDB = value;
			}
		}

		private static LogDelegate logToDB;

		private static string computerName;
		private static string applicationName;

		private static bool saveToDB;
		private static bool sendEmail;
		private static string errorLogFileName;

		/// <summary>
		/// Reads the machine name, the app domain's friendly name and the three settings once, when
		/// the class is first used. Later changes to AppSettings are not seen for the life of the
		/// app domain.
		/// </summary>
		static MessageLog()
		{
			computerName = System.Windows.Forms.SystemInformation.ComputerName;
			applicationName = AppDomain.CurrentDomain.FriendlyName;
			errorLogFileName = AppSettings.ErrorLog;
			saveToDB = AppSettings.SaveErrorLogToDB;
			sendEmail = AppSettings.EmailErrorLog;
		}


		private static int DefaultLogToDB( 
				string computerName,
				string applicationName,
				LogEntryType type, 
				LogEntryPriority priority,
				string message,
				byte[] data )
		{
			throw( new NotImplementedException( "Log to database is not implemented for this application." ) );
		}

		/// <summary>
		/// Write message to a text log file
		/// </summary>
		/// <returns>returns 0 if no exception is found. Otherwise an error code of -1 is returned.</returns>
		private static int LogMessageToTextFile(
			string computerName,
			string applicationName,
			LogEntryType type,
			LogEntryPriority priority,
			string message )
		{
			try
			{
				// Each entry starts with a dashed separator line so consecutive entries in one
				// file stay apart.
				string logText =
					"----------------------------\r\n" +
					string.Format(
					            "Local time: {0}\r\n" +
					            "UTC time: {1}\r\n" +
					            "Application Name: {2}\r\n" +
					            "Computer Name: {3}\r\n" +
					            "Log Type: {4}\r\n" +
					            "Log Priority: {5}\r\n" +
					            "Error Message:\r\n{6}\r\n",
					            DateTime.Now,
					            DateTime.UtcNow,
					            applicationName,
					            computerName,
					            type.ToString(),
					            priority.ToString(),
					            message);
				
				// errorLogFileName is used as a format string with the current local time as {0}.
				// A setting such as errors_{0:yyyyMMdd}.txt would give one file per day, while a
				// name without {0} puts every entry in one file. Stray braces make Format throw,
				// which the catch turns into -1. The lock keeps two threads from opening the file
				// at once, and the using block closes the file so the next call can open it again.
				lock (typeof(MessageLog))
				using (StreamWriter sw = File.AppendText(
					                           string.Format(errorLogFileName, DateTime.Now))) {
					sw.Write (logText);
				}
				
				return 0;
			}
			catch (Exception)
			{
				// Any failure, such as a missing folder or a locked file, is swallowed and
				// reported only through this value.
				return -1;	// error code
			}

		}

		/// <summary>
		/// Default for unhandled errors: developer audience at the highest priority.
		/// </summary>
		public static int LogException( Exception e )
		{
			return LogException( e, LogEntryType.DeveloperInterest, LogEntryPriority.Urgent );
		}

		public static int LogException(
			Exception e,
			LogEntryType type, 
			LogEntryPriority priority )
		{
			return LogException( e, computerName, applicationName, type, priority );
		}

		public static int LogException(
			Exception e,
			string computerName,
			string applicationName,
			LogEntryType type, 
			LogEntryPriority priority )
		{
			// Exception.ToString includes the type, message, stack trace and inner exceptions.
			string message = "Exception:\r\n" + e.ToString();
			
			// For a SqlException, each item of its Errors collection is appended separately with
			// its server, procedure, line, severity (Class), number and state.
			if (e is System.Data.SqlClient.SqlException )
			{
				message += "\r\nMore information for SqlException:\n";

				System.Data.SqlClient.SqlException se 
					= (System.Data.SqlClient.SqlException) e;
			
				foreach( SqlError er in se.Errors )
				{
					message += "-----------------\r\n"
					+ "Server: " + er.Server + "\r\n"
					+ "Source: " + er.Source + "\r\n"
					+ "Procedure: " + er.Procedure + "\r\n"
					+ "Line Number: " + er.LineNumber.ToString() + "\r\n"
					+ "Severity Level: " + er.Class.ToString() + "\r\n"
					+ "Error Number: " + er.Number.ToString() + "\r\n" 
					+ "State: " + er.State.ToString() + "\r\n"
					+ "Error Message: " + er.Message + "\r\n";
				}
			}
			
			return LogMessage( 
				computerName, 
				applicationName,
				type, 
				priority, 
				message,
				null );
        }

        /// <summary>
        /// Builds one text entry describing a web request and logs it as an ordinary message,
        /// headed by refID so it can refer to an earlier entry. A null context yields only the
        /// reference line. A null Request skips straight to session state.
        /// </summary>
        public static int LogHttpContext(System.Web.HttpContext context, LogEntryType type, LogEntryPriority priority, int refID)
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            message.Append("Reference ID: \t");
            message.Append(refID.ToString());
            message.Append("\n");
            if (context != null)
            {
                message.Append("Current HttpContext:\n");

                System.Web.HttpRequest req = context.Request;

                // Extract some info about the request
                if (req != null)
                {
                    message.Append("\n");
                    message.Append("Request URL:\t");
                    message.Append(req.RawUrl);
                    message.Append("\n");

                    message.Append("Request Type:\t");
                    message.Append(req.RequestType);
                    message.Append("\n");

                    message.Append("URL Referer:\t");
                    message.Append(req.UrlReferrer);
                    message.Append("\n");

                    message.Append("Client Address:\t");
                    message.Append(req.UserHostAddress);
                    message.Append("\n");

                    message.Append("Client Name:\t");
                    message.Append(req.UserHostName);
                    message.Append("\n");

                    message.Append("Request.Parameters\n");
                    if (req.Params != null)
                    {
                        foreach (string key in req.Params.AllKeys)
                        {
                            message.Append("\t");
                            message.Append(key);
                            message.Append(":\t");
                            message.Append(req.Params[key]);
                            message.Append("\n");
                        }
                        message.Append("\n");
                    }
                    // The body is read only from a stream that can be rewound. A request whose
                    // declared length exceeds 100000 is noted but not copied, which keeps large
                    // uploads out of the log.
                    if (req.ContentEncoding != null && req.InputStream.CanSeek && req.InputStream.CanRead)
                    {
                        if (req.ContentLength > 100000)
                        {
                            message.Append("Request Content too long. Not logged.");
                        }
                        else
                        {
                            // Rewinding to the start is needed because the body may already have
                            // been read to its end before logging.
                            message.Append("Request Content\n");
                            //get the encoding type for the calling client
                            System.Text.Encoding browserEncoding = req.ContentEncoding;
                            //set the position to the beginning of the stream
                            req.InputStream.Seek(0, System.IO.SeekOrigin.Begin);
                            System.IO.StreamReader postedData = new System.IO.StreamReader(req.InputStream, browserEncoding);
                            //convert the stream into a string variable and log it
                            message.Append(postedData.ReadToEnd());
                            message.Append("\n");
                        }
                    }
                }
                
                // Session values are appended through StringBuilder.Append(object), so a null
                // value adds nothing after the key.
                if(context.Session != null && context.Session.Keys != null)
                {
                    message.Append("context.Session\n");
                    foreach (string key in context.Session.Keys)
                    {
                        message.Append("\t");
                        message.Append(key);
                        message.Append(":\t");
                        message.Append(context.Session[key]);
                        message.Append("\n");
                    }
                }
            }
            return LogMessage(message.ToString(), type, priority);
        }


        public static int LogMessage(
			string message,
			LogEntryType type, 
			LogEntryPriority priority )
		{
			return LogMessage(
				computerName, 
				applicationName,
				type, 
				priority, 
				message,
				null );
		}

		public static int LogMessage(
			string message,
			LogEntryType type, 
			LogEntryPriority priority, 
			byte[] data )
		{
			return LogMessage(
				computerName, 
				applicationName,
				type, 
				priority, 
				message,
				data );
		}


		/// <summary>
		/// An empty sourceApplication falls back to the cached application name. A null one throws
		/// at Length before anything is logged.
		/// </summary>
		public static int LogMessage(
			string message,
			LogEntryType type, 
			LogEntryPriority priority, 
			string sourceApplication )
		{
			if ( sourceApplication.Length == 0 )
			{
				sourceApplication = applicationName;
			}

			return LogMessage(
				computerName, 
				sourceApplication,
				type, 
				priority, 
				message,
				null );
		}

	    /// <summary>
	    /// Logs the exception, or a placeholder line when none is given. It then logs the request
	    /// details as a second entry headed with the first entry's result as Reference ID. The
	    /// value returned is that of the second entry.
	    /// </summary>
	    public static int LogWebServerExecption(System.Web.HttpContext context, Exception currentError)
	    {
            int refID = 0;

            if (currentError != null)
            {

                refID = LogException(currentError, LogEntryType.DeveloperInterest, LogEntryPriority.High);
            }
            else
            {
                refID = LogMessage("Exception context not available.", LogEntryType.DeveloperInterest, LogEntryPriority.High);
            }
            refID = LogHttpContext(context, LogEntryType.DeveloperInterest, LogEntryPriority.High, refID);
            return refID;
        }
        /// <summary>
        /// The single-argument form defaults to the administrator audience at High priority, unlike
        /// LogException's developer/Urgent default.
        /// </summary>
        public static int LogMessage(
			string message) //overload
		{
			return LogMessage(message,
				              LogEntryType.AdministratorInterest,
				              LogEntryPriority.High);
		}

		/// <summary>
		/// Stores run in a fixed order: text file, then database, then e-mail. messageID holds the
		/// file result (0 or -1). It is replaced by the delegate's value when database saving is
		/// on, or by -1 if the delegate throws. E-mail failures are written to the text file but
		/// leave messageID unchanged. Example: the file write fails (-1), the database returns 42
		/// and e-mail throws, so the call returns 42.
		/// </summary>
		public static int LogMessage(
			string computerName,
			string applicationName,
			LogEntryType type,
			LogEntryPriority priority,
			string message,
			byte[] data )
		{
			try
			{
				int messageID = 0;

				messageID = LogMessageToTextFile(
					computerName, 
					applicationName,
					type, 
					priority, 
					message );

				if ( saveToDB )
				{
					try
					{

						messageID = MessageLog.LogToDB( 
							computerName, 
							applicationName,
							type, 
							priority, 
							message,
							data );
					}
					catch ( Exception e )
					{
						// A failing database store is written to the text file as a separate
						// High-priority administrator entry instead of being rethrown.
						LogMessageToTextFile(
							computerName, 
							applicationName,
							LogEntryType.AdministratorInterest, 
							LogEntryPriority.High, 
							e.ToString() );

						messageID = -1;
					}
				}


				if ( sendEmail )
				{
					try
					{
						string logText =
							"Local time: " + DateTime.Now.ToString() + "\r\n"
							+ "UTC time: " + DateTime.UtcNow.ToString() + "\r\n"
							+ "Application Name: " + applicationName + "\r\n"
							+ "Computer Name: " + computerName  + "\r\n"
							+ "Log Type: " + type.ToString() + "\r\n"
							+ "Log Priority: " + priority.ToString() + "\r\n"
							+ "Error Message:\r\n" + message + "\r\n";

						// The e-mail body repeats the text-file fields without the separator line.
						// Recipient, sender and subject are fixed here.
						EmailMessage.SendEmail( 
							"erroradmin@mail.example", 
							"erroradmin@mail.example", 
							"Error Log at MyLocator Server", 
							logText,
							false );
					}
					catch ( Exception e )
					{
						LogMessageToTextFile(
							computerName, 
							applicationName,
							LogEntryType.AdministratorInterest, 
							LogEntryPriority.High, 
							e.ToString() );
					}

				}

				return messageID;
			}
			catch
			{
				// Catches anything not handled above, so callers get -1 instead of an exception.
				return -1;	// error code
			}
		}
	}
}
