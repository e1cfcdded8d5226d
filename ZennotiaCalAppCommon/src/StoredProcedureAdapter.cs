/*
 * Runs one SQL Server stored procedure per instance: the wrapped command is set up as a stored
 * procedure call, its existing parameters are filled from a name/value table, and it is executed
 * for a row count, a scalar, a reader, an XML reader or filled tables. Overloads without a
 * transaction open a new connection per call and close it when done. On a SqlException they first
 * roll back any transaction still open on that connection. Transaction overloads use the caller's
 * connection and leave commit, rollback and closing to the caller. RetryPolicy overloads repeat
 * the plain call while the error counts as a busy-server error and the policy allows another try.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Xml.XPath;
using System.Collections;

namespace Zennotia.CalApp.Common
{
	/// <summary>
	/// Wrapper for executing stored procedures in SQL Server
	/// </summary>
	public class StoredProcedureAdapter : IDisposable
	{
		#region StoredProcedureAdapter
		/// <summary>
		/// Force a connection string to be used rather than the one in settings
		/// </summary>
		public static string ForceDatabaseConnectionString = string.Empty;

		#endregion

		#region Properties
		private	SqlCommand	command;
		public SqlCommand Command { get { return this.command; } }
		private string connectionString;
		public string ConnectionString { get { return connectionString; } set { connectionString = value; } }

		/// <summary>
		/// Timeout in seconds, passed straight to the wrapped command; the constructor starts it at
		/// AppSettings.SqlCommandTimeout.
		/// </summary>
		public int CommandTimeout
		{
			get
			{
				return command.CommandTimeout;
			}
			
			set
			{
				command.CommandTimeout = value;
			}
		}


		// Add all parameters from the parameter hashtable
		// Parameter hashtable key must be parameter name without the @ char
		// For refernce types that accept NULL, the DBNull should be passed as value
		#endregion

		#region Constructor
		public StoredProcedureAdapter()
		{
			command = new SqlCommand();
			// The command runs as a stored procedure, so callers set CommandText to the procedure
			// name and define its parameters through Command before filling values.
			command.CommandType = CommandType.StoredProcedure;
			command.CommandTimeout = AppSettings.SqlCommandTimeout;
		}
		#endregion

		#region GetSqlConnection
		private SqlConnection GetSqlConnection()
		{
			// The resolved string is stored on the instance, so a later change to
			// ForceDatabaseConnectionString has no effect on an instance that already connected.
			if (String.IsNullOrEmpty(this.connectionString))
			{
				if (StoredProcedureAdapter.ForceDatabaseConnectionString != string.Empty)
				{
					this.connectionString = StoredProcedureAdapter.ForceDatabaseConnectionString;
				}
				else
				{
					this.connectionString = AppSettings.ConnnectionString;
				}
			}

			// Every call returns a new, unopened connection; callers open and close it.
			return new SqlConnection(this.connectionString);
		}
		#endregion

		#region BeginSqlTransaction
		/// <summary>
		/// Returns a transaction on an opened connection that the caller now owns; pass it to the
		/// transaction overloads, then commit or roll back and close its connection.
		/// </summary>
		public SqlTransaction BeginSqlTransaction()
		{
			SqlConnection connection = GetSqlConnection();
			connection.Open();
			return connection.BeginTransaction();
		}
		#endregion

		#region FillParameters
		public bool FillParameters(Hashtable parameters)
		{
			// Resetting every parameter to DBNull first means any parameter missing from the table
			// is sent as SQL NULL instead of a value left from an earlier run.
			this.FillWithDBNull();
			return this.AddParameters(parameters);
		}

		public bool FillParametersPlus(Hashtable parameters)
		{
			this.FillWithDBNull();
			return this.AddParametersPlus(parameters);
		}

		/// <summary>
		/// Walks the command's own parameter list, not the table, so extra keys are ignored. Output
		/// parameters are skipped. Returns false if any input parameter has no value, though the
		/// other parameters are still set.
		/// </summary>
		public bool AddParameters(Hashtable parameters)
		{
			bool ok = true;

			for (int i = 0; i < this.command.Parameters.Count; ++i)
			{
				SqlParameter parameter = this.command.Parameters[i];

				if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
				{
					// Table keys have no @ prefix: "@UserId" is looked up as "UserId". TrimStart
					// removes every leading @.
					string parameterName = parameter.ParameterName.TrimStart('@');
					object paramValue = parameters[parameterName];

					if (paramValue != null)
					{
						parameter.Value = paramValue;
					}
					else
					{
						ok = false;
					}
				}
			}
			return ok;
		}

		/// <summary>
		/// Like AddParameters, but each value is converted to the CLR type that matches the
		/// parameter's SqlDbType, so a string "42" for an Int parameter is stored as the integer
		/// 42.
		/// </summary>
		public bool AddParametersPlus(Hashtable parameters)
		{
			bool ok = true;

			for (int i = 0; i < this.command.Parameters.Count; ++i)
			{
				SqlParameter parameter = this.command.Parameters[i];

				if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
				{
					string parameterName = parameter.ParameterName.TrimStart('@');
					object paramValue = parameters[parameterName];
					SqlDbType dbType = parameter.SqlDbType;

					if (paramValue != null)
					{
						try
						{
							switch (dbType)
							{
								case SqlDbType.BigInt:
									parameter.Value = Convert.ToInt64(paramValue);
									break;

								case SqlDbType.Binary:
								case SqlDbType.Image:
								case SqlDbType.Timestamp:
								case SqlDbType.VarBinary:
									parameter.Value = paramValue;
									break;

								case SqlDbType.Bit:
									parameter.Value = Convert.ToBoolean(paramValue);
									break;

								case SqlDbType.Char:
								case SqlDbType.NChar:
								case SqlDbType.NText:
								case SqlDbType.NVarChar:
								case SqlDbType.Text:
								case SqlDbType.VarChar:
									parameter.Value = Convert.ToString(paramValue);
									break;

								case SqlDbType.DateTime:
								case SqlDbType.SmallDateTime:
									parameter.Value = Convert.ToDateTime(paramValue);
									break;

								case SqlDbType.Decimal:
								case SqlDbType.Money:
								case SqlDbType.SmallMoney:
									parameter.Value = Convert.ToDecimal(paramValue);
									break;

								case SqlDbType.Float:
									parameter.Value = Convert.ToDouble(paramValue);
									break;

								case SqlDbType.Int:
									parameter.Value = Convert.ToInt32(paramValue);
									break;

								case SqlDbType.Real:
									parameter.Value = Convert.ToSingle(paramValue);
									break;

								case SqlDbType.SmallInt:
									parameter.Value = Convert.ToInt16(paramValue);
									break;

								case SqlDbType.TinyInt:
									parameter.Value = Convert.ToByte(paramValue);
									break;

								case SqlDbType.UniqueIdentifier:
									// The Guid type converter accepts a Guid string as well as a
									// Guid.
									parameter.Value = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Guid)).ConvertFrom(paramValue);
									break;


								case SqlDbType.Variant:
									parameter.Value = paramValue;
									break;

								// SqlDbTypes not listed above keep their current value, which is
								// DBNull after FillParametersPlus.
								default:
									break;
							}
						}
						catch (Exception ex)
						{
							// A failed conversion, for example "abc" for an Int, ends the loop
							// with the trimmed name as ParamName; parameters handled before it
							// keep their new values.
							throw new ArgumentException("Error converting value: \"" + paramValue.ToString() +
								"\" to SQL type: \"" + dbType.ToString() + "\"", parameterName, ex);
						}
					}
					else
					{
						ok = false;
					}
				}
			}
			return ok;
		}
		#endregion

		#region Remove and Fill Parameters
		/// <summary>
		/// Sets null rather than DBNull.Value, so it does not have the same effect as
		/// FillWithDBNull.
		/// </summary>
		public void RemoveParameters()
		{
			foreach(object param in this.command.Parameters)
				((SqlParameter)param).Value = null;
		}

		public void FillWithDBNull()
		{
			foreach(object param in this.command.Parameters)
				((SqlParameter)param).Value = DBNull.Value;
		}
		#endregion

		#region SetDBNull
		public void SetDBNull(string parameterName)
		{
			// Accepts the name with or without @; the indexer throws if the command has no such
			// parameter.
			if (!parameterName.StartsWith("@"))
			{
				parameterName = "@" + parameterName;
			}
			Command.Parameters[parameterName].Value = DBNull.Value;
		}

		public bool IsDBNull(string parameterName)
		{
			if (!parameterName.StartsWith("@"))
			{
				parameterName = "@" + parameterName;
			}
			return Command.Parameters[parameterName].Value == DBNull.Value;
		}
		#endregion

		#region ExecuteNonQuery
		public int ExecuteNonQuery()
		{
			SqlConnection connection = GetSqlConnection();
			this.command.Connection = connection;
			int returnVal = 0;

			try
			{
				connection.Open();
				// Returns the number of affected rows reported by the server.
				returnVal = this.command.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				// The rollback must run before the finally block closes the connection, while the
				// session that may hold an open transaction still exists.
				RollbackOpenTransaction(connection, ex);
				throw;
			}
			finally
			{
				connection.Close();
			}

			return returnVal;
		}

		/// <summary>
		/// Uses the transaction's connection as it is; nothing is rolled back or closed here if the
		/// call fails.
		/// </summary>
		public int ExecuteNonQuery(SqlTransaction transaction)
		{
			this.command.Connection = transaction.Connection;
			this.command.Transaction = transaction;

			return this.command.ExecuteNonQuery();
		}
		#endregion

		#region ExecuteNonQuery with Retry Policy
		public int ExecuteNonQuery(RetryPolicy retryPolicy)
		{
			// Reset clears state left by an earlier call on the same policy object.
			retryPolicy.Reset();

			bool retry = true;
			// Non-short-circuit & evaluates CanRetry on every pass. The loop stops when the policy
			// refuses or the last error was not a busy error. For example, busy, busy, then
			// success returns the third result after two waits.
			while (retryPolicy.CanRetry() & retry)
			{
				try
				{
					return this.ExecuteNonQuery();
				}
				catch (Exception ex)
				{
					retry = Utilities.IsSqlBusyError(ex);
					retryPolicy.AddError(ex);
				}

				if (retry)
				{
					retryPolicy.Wait();
				}
			}

			// Reached only after the last error was recorded; the policy decides which exception
			// is thrown.
			throw retryPolicy.GetError();
		}
		#endregion

		#region ExecuteScalar
		public object ExecuteScalar()
		{
			SqlConnection connection = GetSqlConnection();
			this.command.Connection = connection;
			object returnVal = null;

			try
			{
				connection.Open();
				returnVal = this.command.ExecuteScalar();
			}
			catch (SqlException ex)
			{
				RollbackOpenTransaction(connection, ex);
				throw;
			}
			finally
			{
				connection.Close();
			}

			return returnVal;
		}

		public object ExecuteScalar(SqlTransaction transaction)
		{
			this.command.Connection = transaction.Connection;
			this.command.Transaction = transaction;

			return this.command.ExecuteScalar();
		}
		#endregion

		#region ExecuteScalar with Retry Policy
		public object ExecuteScalar(RetryPolicy retryPolicy)
		{
			retryPolicy.Reset();

			bool retry = true;
			while (retryPolicy.CanRetry() & retry)
			{
				try
				{
					return this.ExecuteScalar();
				}
				catch (Exception ex)
				{
					retry = Utilities.IsSqlBusyError(ex);
					retryPolicy.AddError(ex);
				}

				if (retry)
				{
					retryPolicy.Wait();
				}
			}

			throw retryPolicy.GetError();
		}
		#endregion

		#region FillDataSet
		public int FillDataSet(DataSet dataSet)
		{
			int returnVal = 0;
			SqlConnection connection = this.GetSqlConnection();
			this.command.Connection = connection;

			try
			{
				connection.Open();
				SqlDataAdapter adapter = new SqlDataAdapter();
				adapter.SelectCommand = this.command;
				adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				// FillSchema creates the tables, column types and keys before any rows exist.
				// Because of AddWithKey, rows whose key is already in the table are refreshed
				// rather than added again.
				adapter.FillSchema(dataSet, SchemaType.Source);
				// Columns are marked UTC between schema and data because a DataColumn's
				// DateTimeMode cannot change freely once the table has rows.
				Utilities.SetDateTimeMode(dataSet, DataSetDateTime.Utc);
				// Returns the number of rows added or refreshed.
				returnVal = adapter.Fill(dataSet);
			}
			catch (SqlException ex)
			{
				RollbackOpenTransaction(connection, ex);
				throw;
			}
			finally
			{
				connection.Close();
			}

			return returnVal;
		}
		#endregion

		#region FillDataTable
		public int FillDataTable(DataTable dataTable)
		{
			int returnVal = 0;
			SqlConnection connection = this.GetSqlConnection();
			this.command.Connection = connection;

			try
			{
				connection.Open();
				SqlDataAdapter adapter = new SqlDataAdapter();
				adapter.SelectCommand = this.command;
				adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				adapter.FillSchema(dataTable, SchemaType.Source);
				Utilities.SetDateTimeMode(dataTable, DataSetDateTime.Utc);
				returnVal = adapter.Fill(dataTable);
			}
			catch (SqlException ex)
			{
				RollbackOpenTransaction(connection, ex);
				throw;
			}
			finally
			{
				connection.Close();
			}

			return returnVal;
		}

		/// <summary>
		/// Same schema, UTC and fill steps as FillDataTable, run inside the caller's transaction
		/// with no rollback or close here.
		/// </summary>
		public int FillDataTable(SqlTransaction transaction, DataTable dataTable)
		{
			this.command.Connection = transaction.Connection;
			this.command.Transaction = transaction;

			SqlDataAdapter adapter = new SqlDataAdapter();
			adapter.SelectCommand = this.command;
			adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			adapter.FillSchema(dataTable, SchemaType.Source);
			Utilities.SetDateTimeMode(dataTable, DataSetDateTime.Utc);
			return adapter.Fill(dataTable);
		}
		#endregion

		#region FillDataTable with Retry Policy
		public int FillDataTable(DataTable dataTable, RetryPolicy retryPolicy)
		{
			retryPolicy.Reset();

			bool retry = true;
			while (retryPolicy.CanRetry() & retry)
			{
				try
				{
					return this.FillDataTable(dataTable);
				}
				catch (Exception ex)
				{
					retry = Utilities.IsSqlBusyError(ex);
					retryPolicy.AddError(ex);
				}

				if (retry)
				{
					retryPolicy.Wait();
				}
			}

			throw retryPolicy.GetError();
		}
		#endregion

		#region ExecuteReader
		public SqlDataReader ExecuteReader()
		{
			SqlConnection connection = GetSqlConnection();
			this.command.Connection = connection;

			SqlDataReader reader = null;

			try
			{
				connection.Open();
				// CloseConnection hands the open connection to the reader, so the caller must
				// close or dispose the reader to free it. SequentialAccess requires columns to be
				// read in order.
				reader = this.command.ExecuteReader(CommandBehavior.SequentialAccess | CommandBehavior.CloseConnection);
			}
			catch (Exception ex)
			{
				// All exceptions are caught so the connection is closed on any failure, but the
				// rollback step acts only on SqlException.
				RollbackOpenTransaction(connection, ex);
				connection.Close();
				throw;
			}

			return reader;
		}

		public SqlDataReader ExecuteReader(SqlTransaction transaction)
		{
			this.command.Connection = transaction.Connection;
			this.command.Transaction = transaction;

			// Without CloseConnection, closing this reader leaves the transaction's connection open.
			return this.command.ExecuteReader(CommandBehavior.SequentialAccess);
		}
		#endregion

		#region ExecuteReader with Retry Policy
		public SqlDataReader ExecuteReader(RetryPolicy retryPolicy)
		{
			retryPolicy.Reset();

			bool retry = true;
			while (retryPolicy.CanRetry() & retry)
			{
				try
				{
					return this.ExecuteReader();
				}
				catch (Exception ex)
				{
					retry = Utilities.IsSqlBusyError(ex);
					retryPolicy.AddError(ex);
				}

				if (retry)
				{
					retryPolicy.Wait();
				}
			}

			throw retryPolicy.GetError();
		}
		#endregion

		#region ExecuteXmlReader
		public XmlReader ExecuteXmlReader()
		{
			SqlConnection connection = GetSqlConnection();
			this.command.Connection = connection;

			XmlReader reader = null;

			try
			{
				connection.Open();
				// The procedure must return XML, such as a FOR XML result, for ExecuteXmlReader to
				// succeed. That reader cannot close the connection, so the XML is read whole and
				// the returned reader reads that copy after the connection is closed.
				reader = new XPathDocument(this.command.ExecuteXmlReader(), XmlSpace.Preserve).CreateNavigator().ReadSubtree();
				connection.Close();
			}
			catch (Exception ex)
			{
				RollbackOpenTransaction(connection, ex);
				connection.Close();
				throw;
			}

			return reader;
		}

		public XmlReader ExecuteXmlReader(SqlTransaction transaction)
		{
			this.command.Connection = transaction.Connection;
			this.command.Transaction = transaction;

			return this.command.ExecuteXmlReader();
		}
		#endregion

		#region RollbackOpenTransaction
		/// <summary>
		/// Undoes a transaction left open on the failed connection and swallows its own errors so
		/// the caller can rethrow the original exception. Returns true only when the rollback
		/// statement ran without error.
		/// </summary>
		private static bool RollbackOpenTransaction(SqlConnection connection, Exception e)
		{
			bool rolledback = false;

			try
			{
				if (e is SqlException && connection != null)
				{
					if (connection.State == ConnectionState.Open)
					{
						// The @@TRANCOUNT check makes this a no-op when no transaction is open, so
						// it cannot fail with a rollback that has no matching begin.
						new SqlCommand("IF @@TRANCOUNT > 0 ROLLBACK TRAN", connection).ExecuteNonQuery();
						rolledback = true;
					}
					else
					{
						connection.Close();
						connection.Open();
						connection.Close();
						rolledback = false;
					}
				}
			}
			catch
			{
				rolledback = false;
			}

			return rolledback;
		}
		#endregion

		#region IDisposable
		bool disposed = false;

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Only the command is disposed; connections are opened and closed per call or
					// owned by the transaction's caller.
					this.command.Dispose();
				}
			}

			disposed = true;
		}

		~StoredProcedureAdapter()
		{
			// Does not touch the command, because other managed objects may already be finalized.
			Dispose(false);
		}
		#endregion
	}
}
