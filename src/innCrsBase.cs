#region NameSpaces

using System;
using System.Data;
using System.Data.SqlClient;

#endregion NameSpaces

namespace braviRel
{
    /// <summary>
    /// A connection of its own, made from the connection string, and a command that carries its
    /// transaction, for the interface services' folio saves.
    /// </summary>
    public class innCrsBase
    {
        private SqlConnection innCenterConnection;
        private SqlTransaction innCenterTransaction;

        public innCrsBase(string connectionString)
        {
            innCenterConnection = new SqlConnection(connectionString);
        }

        /// <summary>
        /// The command the saves run on; it carries the open transaction between StartInnTran and
        /// EndInnTran.
        /// </summary>
        public SqlCommand InnCenterCommand { get; set; }

        /// <summary>
        /// Opens the connection and begins a transaction on it, with a new command that carries it.
        /// </summary>
        public void StartInnTran()
        {
            if (innCenterConnection.State != ConnectionState.Open)
            {
                innCenterConnection.Open();
            }
            innCenterTransaction = innCenterConnection.BeginTransaction();
            InnCenterCommand = innCenterConnection.CreateCommand();
            InnCenterCommand.Transaction = innCenterTransaction;
        }

        /// <summary>
        /// Commits the transaction and closes the connection.
        /// </summary>
        public void EndInnTran()
        {
            innCenterTransaction.Commit();
            innCenterTransaction = null;
            innCenterConnection.Close();
        }

        /// <summary>
        /// Rolls back the open transaction, if one was begun, and closes the connection. The
        /// adapters call it from their catch blocks, also when the error came before StartInnTran.
        /// </summary>
        public void rollBackInnTrans()
        {
            if (innCenterTransaction != null)
            {
                if (innCenterTransaction.Connection != null)
                {
                    innCenterTransaction.Rollback();
                }
                innCenterTransaction = null;
            }
            innCenterConnection.Close();
        }
    }
}
