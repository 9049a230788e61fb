// Stand-in for the Jet OLE DB provider, which Mono on Linux lacks: the connection string's
// Data Source names an SQLite file made from 001_Opt/sbd.sql, and Mono.Data.Sqlite does the work.
namespace System.Data.OleDb
{
    using System;
    using System.Data;
    using System.Data.Common;
    using Mono.Data.Sqlite;

    internal class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(String stringConexion)
        {
            var origen = new DbConnectionStringBuilder();
            origen.ConnectionString = stringConexion;
            var destino = new SqliteConnectionStringBuilder();
            destino.DataSource = origen["Data Source"].ToString();
            // As with Access, a missing file is an error rather than a new, empty database.
            destino.FailIfMissing = true;
            Sqlite = new SqliteConnection(destino.ToString());
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }
    }

    internal class OleDbDataAdapter
    {
        private readonly SqliteDataAdapter adaptador;

        public OleDbDataAdapter(String consulta, OleDbConnection conexion)
        {
            adaptador = new SqliteDataAdapter(consulta, conexion.Sqlite);
        }

        public int Fill(DataSet ds)
        {
            return adaptador.Fill(ds);
        }
    }
}
