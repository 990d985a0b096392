// Stand-in for the outside access-control client library (OemClientLibrary namespace).
// The real library talks to an access-control server that commands door controllers; that
// server is not rebuilt here. This stand-in keeps the server's data in a SQLite database file
// (named by the environment variable OEM_CLIENT_DB, made from schema.sql when new) and has only
// the members that the project's code calls.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Mono.Data.Sqlite;

namespace Paxton.Net2.OemClientLibrary
{
    public partial class OemClient : IDisposable
    {
        private const string DatabaseVariable = "OEM_CLIENT_DB";

        private readonly string host;
        private readonly int port;
        private SqliteConnection connection;

        public delegate void Net2ServerReconnectedHandler(object sender, Net2OemReconnectedEventArgs e);
        public delegate void Net2ServerDisconnectedHandler(object sender, Net2OemDisconnectedEventArgs e);
        public delegate void Net2AcuEventHandler(object sender, EventArgs e);

        // A database file never loses its server, so these two are never raised.
#pragma warning disable 0067
        public event Net2ServerReconnectedHandler Net2ServerReconnected;
        public event Net2ServerDisconnectedHandler Net2ServerDisconnected;
#pragma warning restore 0067
        public event Net2AcuEventHandler Net2AccessEvent;

        public OemClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public string LastErrorMessage { get; private set; }

        public bool AuthenticateUser(int userId, string password, out Dictionary<string, int> userDetails)
        {
            userDetails = null;
            DataTable table = Query("SELECT OperatorID, Level FROM Operators WHERE OperatorID = @p0 AND Password = @p1", userId, password);
            if (table == null)
                return false;
            if (table.Rows.Count == 0)
            {
                LastErrorMessage = string.Format("Operator {0} is unknown or the password is wrong", userId);
                return false;
            }

            userDetails = new Dictionary<string, int>();
            foreach (DataColumn column in table.Columns)
                userDetails[column.ColumnName] = Convert.ToInt32(table.Rows[0][column]);
            return true;
        }

        public Dictionary<string, int> AuthenticateUser(int operatorId, string password)
        {
            Dictionary<string, int> details;
            return AuthenticateUser(operatorId, password, out details) ? details : null;
        }

        public int GetOperatorLevel(int userId)
        {
            DataTable table = Query("SELECT Level FROM Operators WHERE OperatorID = @p0", userId);
            if (table == null)
                return -1;
            if (table.Rows.Count == 0)
            {
                LastErrorMessage = string.Format("Operator {0} is unknown", userId);
                return -1;
            }
            return Convert.ToInt32(table.Rows[0][0]);
        }

        public void Dispose()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }

        public DataSet QueryDb(string sql)
        {
            return Fill(sql);
        }

        // Opens the database that stands for the server at host:port once; the server must be this machine.
        private SqliteConnection Open()
        {
            return connection ?? (connection = Connect());
        }

        private SqliteConnection Connect()
        {
            if (!IsThisMachine(host) || port <= 0 || port > 65535)
                throw new InvalidOperationException(string.Format("No server answers at {0}:{1}", host, port));

            string file = Environment.GetEnvironmentVariable(DatabaseVariable);
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "oemclient.db");
            bool isNew = !File.Exists(file);

            SqliteConnection opened = new SqliteConnection("Data Source=" + file);
            opened.Open();
            if (isNew)
            {
                string schema = Path.Combine(Path.GetDirectoryName(typeof(OemClient).Assembly.Location), "schema.sql");
                using (SqliteCommand command = new SqliteCommand(File.ReadAllText(schema), opened))
                    command.ExecuteNonQuery();
            }
            return opened;
        }

        private static bool IsThisMachine(string name)
        {
            if (string.Equals(name, Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
                return true;
            try
            {
                foreach (IPAddress address in Dns.GetHostAddresses(name))
                    if (IPAddress.IsLoopback(address))
                        return true;
            }
            catch (SocketException)
            {
                return false;
            }
            return false;
        }

        private SqliteCommand Command(string sql, object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, Open());
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            return command;
        }

        // Runs a query with @p0, @p1 ... parameters; null (and LastErrorMessage) on failure.
        private DataTable Query(string sql, params object[] values)
        {
            DataSet result = Fill(sql, values);
            return result == null || result.Tables.Count == 0 ? null : result.Tables[0];
        }

        private DataSet Fill(string sql, params object[] values)
        {
            try
            {
                DataSet result = new DataSet();
                using (SqliteCommand command = Command(sql, values))
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
                    adapter.Fill(result);
                NarrowIntegers(result);
                return result;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                return null;
            }
        }

        // Runs a query; throws with LastErrorMessage when it fails, else names its first table.
        private DataSet Read(string table, string sql, params object[] values)
        {
            DataSet result = Fill(sql, values);
            if (result == null)
                throw new InvalidOperationException(LastErrorMessage);
            result.Tables[0].TableName = table;
            return result;
        }

        // Runs a statement with @p0, @p1 ... parameters; the rows changed, or -1 (and LastErrorMessage) on failure.
        private int Execute(string sql, params object[] values)
        {
            try
            {
                using (SqliteCommand command = Command(sql, values))
                    return command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                return -1;
            }
        }

        // Runs a statement that must change a row; when it changes none, error is the LastErrorMessage.
        private bool Change(string error, string sql, params object[] values)
        {
            int rows = Execute(sql, values);
            if (rows == 0)
                LastErrorMessage = error;
            return rows > 0;
        }

        // Runs an INSERT; the new row's id, or -1 (and LastErrorMessage) on failure.
        private int Insert(string sql, params object[] values)
        {
            DataTable table = Query(sql + "; SELECT last_insert_rowid()", values);
            return table == null ? -1 : Convert.ToInt32(table.Rows[0][0]);
        }

        // Deletes the row with the id (error when there is none) and what belongs to it, in one transaction.
        private bool Delete(string error, string sql, string children, int id)
        {
            return Atomic(() => Change(string.Format(error, id), sql, id) && Execute(children, id) >= 0);
        }

        // Runs the steps as one transaction: all of their changes or none.
        private bool Atomic(Func<bool> steps)
        {
            if (Execute("BEGIN") < 0)
                return false;
            bool done = false;
            try
            {
                done = steps();
            }
            finally
            {
                Execute(done ? "COMMIT" : "ROLLBACK");
            }
            return done;
        }

        // The server's integer columns are 32-bit; SQLite gives 64-bit values for its INTEGER
        // columns and expressions, so such columns come back as Int32 where every value fits.
        private static void NarrowIntegers(DataSet result)
        {
            foreach (DataTable table in result.Tables)
            {
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    DataColumn column = table.Columns[c];
                    if (column.DataType != typeof(long))
                        continue;
                    bool fits = true;
                    foreach (DataRow row in table.Rows)
                        if (!(row[c] is DBNull) && ((long)row[c] < int.MinValue || (long)row[c] > int.MaxValue))
                            fits = false;
                    if (!fits)
                        continue;

                    DataColumn narrow = new DataColumn(column.ColumnName + "\u0001", typeof(int));
                    table.Columns.Add(narrow);
                    foreach (DataRow row in table.Rows)
                        row[narrow] = row[c] is DBNull ? (object)DBNull.Value : (int)(long)row[c];
                    table.Columns.Remove(column);
                    narrow.SetOrdinal(c);
                    narrow.ColumnName = column.ColumnName;
                }
                table.AcceptChanges();
            }
        }
    }
}
