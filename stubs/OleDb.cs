// Stand-in for the Windows OLE DB provider (Mono's System.Data.OleDb throws NotImplementedException):
// only the members this site calls, each handing on to System.Data.Odbc, so the connection string is
// an ODBC one (unixODBC with the PostgreSQL driver).
using System.Data;
using System.Data.Odbc;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly OdbcConnection odbc;
        public OleDbConnection(String connectionString) { odbc = new OdbcConnection(connectionString); }
        public void Open() { odbc.Open(); }
        public void Close() { odbc.Close(); }
        public void Dispose() { odbc.Dispose(); }
    }

    public class OleDbCommand
    {
        private readonly OdbcCommand odbc;
        public OleDbCommand(String sql, OleDbConnection connection) { odbc = new OdbcCommand(sql, connection.odbc); }
        public OdbcParameterCollection Parameters { get { return odbc.Parameters; } }
        public int ExecuteNonQuery() { return odbc.ExecuteNonQuery(); }
        public OleDbDataReader ExecuteReader(CommandBehavior behavior) { return new OleDbDataReader(odbc.ExecuteReader(behavior)); }
    }

    public class OleDbDataReader
    {
        private readonly OdbcDataReader odbc;
        internal OleDbDataReader(OdbcDataReader reader) { odbc = reader; }
        public Boolean HasRows { get { return odbc.HasRows; } }
        public int FieldCount { get { return odbc.FieldCount; } }
        public Object this[String name] { get { return odbc[name]; } }
        public Object this[int i] { get { return odbc[i]; } }
        public String GetName(int i) { return odbc.GetName(i); }
        public int GetValues(Object[] values) { return odbc.GetValues(values); }
        public Boolean Read() { return odbc.Read(); }
        public void Close() { odbc.Close(); }
    }
}
