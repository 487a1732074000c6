// Stand-in for the SqlHelper class of Microsoft's Data Access Application Block, which no package
// registry serves. It holds only the overloads braviRel calls, done with SqlCommand and
// SqlDataAdapter on the caller's connection: a closed connection is opened for the call and closed
// again afterwards, an open one is left open.

using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
    /// <summary>
    /// Runs stored procedures or text commands on a caller's SqlConnection.
    /// </summary>
    public sealed class SqlHelper
    {
        private SqlHelper()
        {
        }

        /// <summary>
        /// Fills a DataSet with every result set the command returns.
        /// </summary>
        public static DataSet ExecuteDataset(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            bool mustClose = OpenIfClosed(connection);
            try
            {
                using (SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters))
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    DataSet result = new DataSet();
                    adapter.Fill(result);
                    command.Parameters.Clear();
                    return result;
                }
            }
            finally
            {
                if (mustClose)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Runs the command and returns the number of rows it affected.
        /// </summary>
        public static int ExecuteNonQuery(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            bool mustClose = OpenIfClosed(connection);
            try
            {
                using (SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters))
                {
                    int rows = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                    return rows;
                }
            }
            finally
            {
                if (mustClose)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Runs the command and returns the first column of the first row of its first result set.
        /// </summary>
        public static object ExecuteScalar(SqlConnection connection, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
        {
            bool mustClose = OpenIfClosed(connection);
            try
            {
                using (SqlCommand command = PrepareCommand(connection, commandType, commandText, commandParameters))
                {
                    object result = command.ExecuteScalar();
                    command.Parameters.Clear();
                    return result;
                }
            }
            finally
            {
                if (mustClose)
                {
                    connection.Close();
                }
            }
        }

        private static bool OpenIfClosed(SqlConnection connection)
        {
            if (connection.State == ConnectionState.Open)
            {
                return false;
            }
            connection.Open();
            return true;
        }

        /// <summary>
        /// Builds the command; null entries in the parameter array are skipped.
        /// </summary>
        private static SqlCommand PrepareCommand(SqlConnection connection, CommandType commandType, string commandText, SqlParameter[] commandParameters)
        {
            SqlCommand command = new SqlCommand(commandText, connection);
            command.CommandType = commandType;
            if (commandParameters != null)
            {
                foreach (SqlParameter parameter in commandParameters)
                {
                    if (parameter == null)
                    {
                        continue;
                    }
                    if ((parameter.Direction == ParameterDirection.InputOutput || parameter.Direction == ParameterDirection.Input) && parameter.Value == null)
                    {
                        parameter.Value = System.DBNull.Value;
                    }
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }
    }
}
