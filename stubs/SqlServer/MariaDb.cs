// A stand-in for SQL Server for this project's tests (not a product).
// The MariaDB side of one client connection: procedure calls, SQL text and transactions.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn
{
    internal sealed class MariaDb : IDisposable
    {
        private static readonly ConcurrentDictionary<string, ProcedureInfo> Procedures = new ConcurrentDictionary<string, ProcedureInfo>();

        private readonly MySqlConnection _connection;
        private bool _inTransaction;
        private long _descriptor;
        private long _lastDescriptor;

        public MariaDb(string connectionString)
        {
            _connection = new MySqlConnection(connectionString);
            _connection.Open();
        }

        // The client's Initial Catalog, when it names one, is the MariaDB database used.
        public void UseDatabase(string database)
        {
            if (database.Length > 0 && !string.Equals(database, _connection.Database, StringComparison.OrdinalIgnoreCase))
            {
                _connection.ChangeDatabase(database);
            }
        }

        public string Database
        {
            get { return _connection.Database; }
        }

        public void Dispose()
        {
            _connection.Dispose();
        }

        // RESETCONNECTION from a pooled client connection: drop whatever transaction is still open.
        public void Reset()
        {
            if (_inTransaction)
            {
                Execute("ROLLBACK");
                _inTransaction = false;
                _descriptor = 0;
            }
        }

        public void RunProcedure(string rpcName, List<RpcParameter> parameters, TokenWriter tokens)
        {
            string name = rpcName.Split('.').Last().Trim('[', ']');
            long mark = tokens.Mark();
            try
            {
                ProcedureInfo procedure = Lookup(name);
                using (MySqlCommand command = _connection.CreateCommand())
                {
                    var prelude = new StringBuilder();
                    var arguments = new List<string>();
                    var outputs = new List<KeyValuePair<RpcParameter, string>>();
                    foreach (RpcParameter p in parameters)
                    {
                        string bare = p.Name.TrimStart('@');
                        int index = Array.FindIndex(procedure.Parameters, x => string.Equals(x.Name, bare, StringComparison.OrdinalIgnoreCase));
                        if (index < 0)
                        {
                            throw new StandInException(8145, p.Name + " is not a parameter for procedure " + name + ".");
                        }
                        if (p.Output && !procedure.Parameters[index].IsOutput)
                        {
                            throw new StandInException(8162, "The formal parameter \"" + p.Name + "\" was not declared as an OUTPUT parameter, but the actual parameter passed in requested output.");
                        }
                    }
                    for (int i = 0; i < procedure.Parameters.Length; i++)
                    {
                        ProcedureParameter declared = procedure.Parameters[i];
                        RpcParameter sent = parameters.FirstOrDefault(p => string.Equals(p.Name.TrimStart('@'), declared.Name, StringComparison.OrdinalIgnoreCase));
                        // A declared parameter that the client did not send is passed as NULL. SQL
                        // Server would instead use the procedure's default, or fail with error 201
                        // when there is none.
                        command.Parameters.AddWithValue("@p" + i, sent == null ? DBNull.Value : sent.Value);
                        if (declared.IsOutput)
                        {
                            prelude.Append("SET @_out" + i + " = @p" + i + "; ");
                            arguments.Add("@_out" + i);
                            if (sent != null && sent.Output)
                            {
                                outputs.Add(new KeyValuePair<RpcParameter, string>(sent, "@_out" + i));
                            }
                        }
                        else
                        {
                            arguments.Add("@p" + i);
                        }
                    }
                    command.CommandText = prelude + "CALL " + Quote(procedure.Name) + "(" + string.Join(", ", arguments) + ")";

                    long affected = WriteResults(command, tokens, TokenWriter.DoneInProc, ref mark);
                    object[] values = ReadOutputs(outputs.Select(o => o.Value).ToList());
                    // The return status is always 0 here, whereas SQL Server returns the value
                    // given by the procedure's RETURN statement.
                    tokens.ReturnStatus(0);
                    for (int i = 0; i < outputs.Count; i++)
                    {
                        RpcParameter p = outputs[i].Key;
                        tokens.ReturnValue(p.Ordinal, p.Name, p.Type.ForReturnValue(values[i]), values[i]);
                    }
                    tokens.DoneToken(TokenWriter.DoneProc, affected >= 0 ? TokenWriter.DoneCount : (ushort)0, TokenWriter.CmdExecute, Math.Max(affected, 0));
                }
            }
            catch (Exception e)
            {
                tokens.TruncateTo(mark);
                WriteError(e, name, tokens, TokenWriter.DoneProc);
            }
        }

        // SQL text (a SQL batch, or sp_executesql with its named parameters) handed to MariaDB as it is.
        public void RunText(string text, List<RpcParameter> parameters, TokenWriter tokens, byte doneToken)
        {
            long mark = tokens.Mark();
            try
            {
                using (MySqlCommand command = _connection.CreateCommand())
                {
                    command.CommandText = text;
                    foreach (RpcParameter p in parameters)
                    {
                        command.Parameters.AddWithValue(p.Name, p.Value);
                    }
                    long affected = WriteResults(command, tokens, doneToken == TokenWriter.DoneProc ? TokenWriter.DoneInProc : TokenWriter.Done, ref mark);
                    if (doneToken == TokenWriter.DoneProc)
                    {
                        tokens.ReturnStatus(0);
                    }
                    tokens.DoneToken(doneToken, affected >= 0 ? TokenWriter.DoneCount : (ushort)0, TokenWriter.CmdExecute, Math.Max(affected, 0));
                }
            }
            catch (Exception e)
            {
                tokens.TruncateTo(mark);
                WriteError(e, "", tokens, doneToken);
            }
        }

        // TM_BEGIN_XACT, TM_COMMIT_XACT, TM_ROLLBACK_XACT (whole, or to a save point) and TM_SAVE_XACT.
        public void Transaction(PayloadReader r, TokenWriter tokens)
        {
            try
            {
                r.SkipAllHeaders();
                ushort request = r.ReadUInt16();

                switch (request)
                {
                    case 5:
                        byte isolation = r.ReadByte();
                        string[] levels = { null, "READ UNCOMMITTED", "READ COMMITTED", "REPEATABLE READ", "SERIALIZABLE", "REPEATABLE READ" };
                        if (isolation > 0 && isolation < levels.Length)
                        {
                            Execute("SET TRANSACTION ISOLATION LEVEL " + levels[isolation]);
                        }
                        // MariaDB implicitly commits an open transaction on START TRANSACTION. A
                        // begin request sent while a transaction is open therefore ends that
                        // transaction here, where SQL Server would nest it.
                        Execute("START TRANSACTION");
                        _inTransaction = true;
                        _descriptor = ++_lastDescriptor;
                        tokens.EnvChange(8, BitConverter.GetBytes(_descriptor), new byte[0]);
                        break;
                    case 7:
                        ReadTransactionName(r);
                        Execute("COMMIT");
                        EndTransaction(9, tokens);
                        break;
                    case 8:
                        string savePoint = ReadTransactionName(r);
                        if (savePoint.Length > 0)
                        {
                            Execute("ROLLBACK TO SAVEPOINT " + Quote(savePoint));
                        }
                        else
                        {
                            Execute("ROLLBACK");
                            EndTransaction(10, tokens);
                        }
                        break;
                    case 9:
                        Execute("SAVEPOINT " + Quote(ReadTransactionName(r)));
                        break;
                    default:
                        throw new StandInException(50000, "transaction manager request " + request + " is not supported by the SQL Server stand-in");
                }
                tokens.DoneToken(TokenWriter.Done, 0, 0, 0);
            }
            catch (Exception e)
            {
                WriteError(e, "", tokens, TokenWriter.Done);
            }
        }

        // Transaction and save point names in these requests are counted in bytes, not characters.
        private static string ReadTransactionName(PayloadReader r)
        {
            return Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte()));
        }

        private void EndTransaction(byte envChange, TokenWriter tokens)
        {
            tokens.EnvChange(envChange, new byte[0], BitConverter.GetBytes(_descriptor));
            _inTransaction = false;
            _descriptor = 0;
        }

        // Every result set as COLMETADATA, ROWs and a done token; returns MariaDB's affected-row count.
        private static long WriteResults(MySqlCommand command, TokenWriter tokens, byte resultDone, ref long mark)
        {
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0)
                    {
                        continue;
                    }
                    mark = tokens.Mark();
                    var columns = reader.GetColumnSchema().Cast<MySqlDbColumn>().ToArray();
                    var types = columns.Select(TdsType.ForColumn).ToArray();
                    tokens.ColMetadata(columns.Select(c => c.ColumnName).ToArray(), types);
                    var values = new object[columns.Length];
                    long rows = 0;
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        tokens.Row(types, values);
                        rows++;
                    }
                    tokens.DoneToken(resultDone, TokenWriter.DoneMore | TokenWriter.DoneCount, TokenWriter.CmdSelect, rows);
                    mark = tokens.Mark();
                }
                while (reader.NextResult());
                return reader.RecordsAffected;
            }
        }

        private object[] ReadOutputs(List<string> variables)
        {
            var values = new object[variables.Count];
            if (variables.Count == 0)
            {
                return values;
            }
            using (MySqlCommand command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT " + string.Join(", ", variables);
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    reader.Read();
                    reader.GetValues(values);
                }
            }
            return values;
        }

        private ProcedureInfo Lookup(string name)
        {
            string key = _connection.Database + "." + name.ToLowerInvariant();
            ProcedureInfo procedure;
            if (Procedures.TryGetValue(key, out procedure))
            {
                return procedure;
            }
            using (MySqlCommand command = _connection.CreateCommand())
            {
                command.CommandText = "SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE' AND ROUTINE_NAME = @name";
                command.Parameters.AddWithValue("@name", name);
                object found = command.ExecuteScalar();
                if (found == null)
                {
                    throw new StandInException(2812, "Could not find stored procedure '" + name + "'.");
                }
                procedure = new ProcedureInfo { Name = (string)found };
                command.CommandText = "SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND ROUTINE_TYPE = 'PROCEDURE' AND SPECIFIC_NAME = @name AND ORDINAL_POSITION > 0 ORDER BY ORDINAL_POSITION";
                var list = new List<ProcedureParameter>();
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(new ProcedureParameter { Name = reader.GetString(0), IsOutput = reader.GetString(1) != "IN" });
                    }
                }
                procedure.Parameters = list.ToArray();
            }
            // Cached per database and name for the life of the process. A procedure altered
            // afterwards keeps its first parameter list here, while SQL Server works from the
            // current definition on each call.
            Procedures[key] = procedure;
            return procedure;
        }

        private void Execute(string sql)
        {
            using (MySqlCommand command = _connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        private static void WriteError(Exception e, string procedure, TokenWriter tokens, byte doneToken)
        {
            var mysql = e as MySqlException;
            var own = e as StandInException;
            int number = mysql != null ? mysql.Number : own != null ? own.Number : 50000;
            tokens.Error(number, 1, e.Message, procedure);
            tokens.DoneToken(doneToken, TokenWriter.DoneError, 0, 0);
        }

        private static string Quote(string identifier)
        {
            return "`" + identifier.Replace("`", "``") + "`";
        }

        private sealed class ProcedureInfo
        {
            public string Name;
            public ProcedureParameter[] Parameters;
        }

        private sealed class ProcedureParameter
        {
            public string Name;
            public bool IsOutput;
        }
    }

    internal sealed class StandInException : Exception
    {
        public StandInException(int number, string message)
            : base(message)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }
}
