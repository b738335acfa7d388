/*
 * Runs SQL Server commands for the DataProvider base, using a connection string read from Config
 * once in the constructor. Each Execute method builds a SqlCommand, turns the Criteria in a
 * CriteriaCollection into SqlParameters, opens a connection and runs the command. ExecuteNonQuery,
 * ExecuteDataSet and ExecuteDataTable then copy output parameter values back into the matching
 * Criteria.Value. ExecuteScalar closes its connection before returning, and so do those three.
 * ExecuteReader instead hands the open connection to the reader, which closes it when the reader
 * is closed.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace SyviRel.XFramework.Data
{
	/// <summary>
	/// A data provider made for SQL Server.
	/// </summary>
	public class SqlDataProvider : DataProvider
	{
		/// <summary>
		/// Read once per provider instance. Every method opens a fresh connection from it.
		/// </summary>
		private string _connectionString;

		public SqlDataProvider()
		{
			_connectionString = Config.GetConnectionString();
		}

		/// <summary>
		/// Returns the number of rows affected
		/// </summary>
		/// <param name="commandType">StoredProcedure or Text</param>
		/// <param name="commandText">Stored procedure name or SQL statement</param>
		/// <param name="parameters">criterias</param>
		/// <returns>Returns the number of rows affected.</returns>
		public override int ExecuteNonQuery(CommandType commandType, string commandText, CriteriaCollection parameters)
		{
			// Both guards run before any connection is created, and an empty string fails the same
			// way as null.
			if (string.IsNullOrEmpty(_connectionString)) throw new ArgumentNullException("connectionString is null.");
			if (string.IsNullOrEmpty(commandText)) throw new ArgumentNullException("commandText is null.");
			using (SqlConnection connection = new SqlConnection(_connectionString))
			{
				SqlCommand command = new SqlCommand(commandText, connection);
				command.CommandType = commandType;

				// This check only gates parameter binding. For any other CommandType, such as
				// TableDirect, the command runs with no parameters.
				if (commandType == CommandType.StoredProcedure || commandType == CommandType.Text)
				{
					if (parameters != null && parameters.Count > 0)
					{
						foreach (Criteria criteria in parameters)
						{
							// Output criteria are bound by mapped type and size, with no value:
							// DbType.Int32 with Size 0 becomes SqlDbType.Int, size 0. Every other
							// direction, InputOutput included, goes through AddWithValue and is
							// therefore sent as Input.
							if (criteria.Direction == ParameterDirection.Output)
							{
								SqlParameter prm = new SqlParameter(criteria.ParameterName, ConvertDbTypeToSqlDbType(criteria.DbType), criteria.Size);
								prm.Direction = ParameterDirection.Output;
								command.Parameters.Add(prm);
							}
							else
								command.Parameters.AddWithValue(criteria.ParameterName, criteria.Value);
						}
					}
				}

				// The connection opens only after binding. The using block closes it even if
				// ExecuteNonQuery throws.
				connection.Open();
				int rowsAffected = command.ExecuteNonQuery();

				if (parameters != null && parameters.Count > 0)
				{
					foreach (Criteria criteria in parameters)
					{
						if (criteria.Direction == ParameterDirection.Output)
						{
							// The lookup is by name, so each output criterion needs a
							// ParameterName that matches what was bound above.
							criteria.Value = command.Parameters[criteria.ParameterName].Value;
						}
					}
				}

				return rowsAffected;
			}
		}

		/// <summary>
		/// Returns a DataSet that holds the result of the query
		/// </summary>
		public override DataSet ExecuteDataSet(CommandType commandType, string commandText, CriteriaCollection parameters)
		{
			// Unlike ExecuteNonQuery, there is no guard on the connection string or command text,
			// so bad input surfaces as a SqlClient exception.
			DataSet ds = new DataSet();
			using (SqlConnection connection = new SqlConnection(_connectionString))
			{
				SqlCommand command = new SqlCommand(commandText, connection);
				command.CommandType = commandType;

				if (commandType == CommandType.StoredProcedure || commandType == CommandType.Text)
				{
					if (parameters != null && parameters.Count > 0)
					{
						foreach (Criteria criteria in parameters)
						{
							if (criteria.Direction == ParameterDirection.Output)
							{
								// This path sets the criterion's DbType directly through
								// prm.DbType, without ConvertDbTypeToSqlDbType, and sends its
								// current Value.
								SqlParameter prm = new SqlParameter(criteria.ParameterName, criteria.Value);
								prm.DbType = criteria.DbType;
								prm.Size = criteria.Size;
								prm.Direction = ParameterDirection.Output;
								command.Parameters.Add(prm);
							}
							else
							{
								// Input criteria whose Value is null or renders as an empty string
								// are skipped entirely. DBNull.Value and "" are both left unbound,
								// so a stored procedure falls back to its parameter default.
								if (criteria.Value != null && criteria.Value.ToString() != "")
									command.Parameters.AddWithValue(criteria.ParameterName, criteria.Value);
							}
						}
					}
				}

				// Because the connection is already open, Fill leaves it open until the using
				// block disposes it.
				connection.Open();

				SqlDataAdapter adapter = new SqlDataAdapter(command);
				adapter.Fill(ds);

				// Read the values of the output parameters.
				if (null != parameters)
				{
					// Output values are read after Fill has consumed every result set. Unlike
					// ExecuteNonQuery, this also runs for an empty collection, doing nothing.
					foreach (Criteria criteria in parameters)
					{
						if (criteria.Direction == ParameterDirection.Output)
							criteria.Value = command.Parameters[criteria.ParameterName].Value;
					}
				}
			}

			return ds;
		}

		public override DataTable ExecuteDataTable(CommandType commandType, string commandText, CriteriaCollection parameters)
		{
			// Binding matches ExecuteDataSet. Fill into a single DataTable loads only the first
			// result set.
			DataTable ds = new DataTable();
			using (SqlConnection connection = new SqlConnection(_connectionString))
			{
				SqlCommand command = new SqlCommand(commandText, connection);
				command.CommandType = commandType;

				if (commandType == CommandType.StoredProcedure || commandType == CommandType.Text)
				{
					if (parameters != null && parameters.Count > 0)
					{
						foreach (Criteria criteria in parameters)
						{
							if (criteria.Direction == ParameterDirection.Output)
							{
								SqlParameter prm = new SqlParameter(criteria.ParameterName, criteria.Value);
								prm.DbType = criteria.DbType;
								prm.Size = criteria.Size;
								prm.Direction = ParameterDirection.Output;
								command.Parameters.Add(prm);
							}
							else
							{
								if (criteria.Value != null && criteria.Value.ToString() != "")
									command.Parameters.AddWithValue(criteria.ParameterName, criteria.Value);
							}
						}
					}
				}

				connection.Open();

				SqlDataAdapter adapter = new SqlDataAdapter(command);
				adapter.Fill(ds);

				// Read the values of the output parameters.
				if (null != parameters)
				{
					foreach (Criteria criteria in parameters)
					{
						if (criteria.Direction == ParameterDirection.Output)
							criteria.Value = command.Parameters[criteria.ParameterName].Value;
					}
				}
			}

			return ds;
		}

		/// <summary>
		/// Returns the first column of the first row in the result set returned by the query.
		/// </summary>
		/// <param name="commandType">StoredProcedure or Text</param>
		/// <param name="commandText">Stored procedure name or SQL statement</param>
		/// <param name="parameters">criterias</param>
		public override object ExecuteScalar(CommandType commandType, string commandText, CriteriaCollection parameters)
		{
			// The command text is checked before the connection string, the reverse of
			// ExecuteNonQuery's order.
			if (string.IsNullOrEmpty(commandText)) throw new ArgumentNullException("commandText");
			if (string.IsNullOrEmpty(_connectionString)) throw new ArgumentNullException("connectionString");
			using (SqlConnection connection = new SqlConnection(_connectionString))
			{
				SqlCommand command = new SqlCommand(commandText, connection);
				command.CommandType = commandType;

				if (commandType == CommandType.StoredProcedure || commandType == CommandType.Text)
				{
					if (parameters != null && parameters.Count > 0)
					{
						// Every criterion is bound as input with AddWithValue whatever its
						// Direction, and no values are read back.
						foreach (Criteria criteria in parameters)
							command.Parameters.AddWithValue(criteria.ParameterName, criteria.Value);
					}
				}

				connection.Open();
				// Returns null when the query yields no rows, and DBNull.Value when the first
				// column of the first row is NULL.
				return command.ExecuteScalar();
			}
		}

		public override IDataReader ExecuteReader(CommandType commandType, string commandText, CriteriaCollection parameters)
		{
			// No using block here, because the connection must outlive this method for the
			// returned reader to work.
			SqlConnection connection = new SqlConnection(_connectionString);
			SqlCommand command = new SqlCommand(commandText, connection);

			if (commandType == CommandType.StoredProcedure || commandType == CommandType.Text)
			{
				// CommandType is set only inside this branch. For other types the command keeps
				// SqlCommand's default of Text.
				command.CommandType = commandType;
				if (parameters != null && parameters.Count > 0)
				{
					foreach (Criteria criteria in parameters)
						command.Parameters.AddWithValue(criteria.ParameterName, criteria.Value);
				}
			}

			SqlDataReader reader;
			try
			{
				connection.Open();
				// With CloseConnection, closing or disposing the reader also closes the
				// connection, so callers must dispose the reader.
				reader = command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch
			{
				// If opening or executing fails, no reader owns the connection, so it is closed
				// here before the exception is rethrown.
				connection.Close();
				throw;
			}

			return reader;
		}

		private static SqlDbType ConvertDbTypeToSqlDbType(DbType type)
		{
			// Any DbType not listed falls back to NVarChar; for example, DbType.DateTime maps to
			// NVarChar.
			SqlDbType sqlType = SqlDbType.NVarChar;
			switch (type)
			{
				case DbType.Int16:
					sqlType = SqlDbType.SmallInt;
					break;
				case DbType.Int32:
					sqlType = SqlDbType.Int;
					break;
				case DbType.Int64:
					sqlType = SqlDbType.BigInt;
					break;
				case DbType.Double:
					sqlType = SqlDbType.Float;
					break;
				case DbType.Decimal:
					sqlType = SqlDbType.Decimal;
					break;
				case DbType.Byte:
					sqlType = SqlDbType.TinyInt;
					break;
				case DbType.String:
					sqlType = SqlDbType.NVarChar;
					break;
				case DbType.Boolean:
					sqlType = SqlDbType.Bit;
					break;
			}
			return sqlType;
		}
	}
}
