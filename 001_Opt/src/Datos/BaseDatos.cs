namespace Datos
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;

    /// <summary>
    /// One connection, held from Conectar to Desconectar, that every query runs on.
    /// </summary>
    public static class BaseDatos
    {
        private static OleDbConnection conexion;

        public static String GetStringConexion(BasesDeDatos tipo, String archivo)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + archivo;
        }

        /// <summary>
        /// Replaces the shared connection; every later query runs on it until Desconectar.
        /// </summary>
        public static void Conectar(String stringConexion)
        {
            conexion = new OleDbConnection(stringConexion);
            conexion.Open();
        }

        public static void Desconectar()
        {
            conexion.Close();
        }

        public static DataSet Consultar(String consulta)
        {
            var ds = new DataSet();
            // Fill leaves an already open connection open; before Conectar there is no connection
            // and it throws.
            new OleDbDataAdapter(consulta, conexion).Fill(ds);
            return ds;
        }

        public static bool EstaVacio(DataSet ds)
        {
            // Only the first table counts: no table or no rows is empty.
            return ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0;
        }

        /// <summary>
        /// First column of the first row; an empty result throws.
        /// </summary>
        public static Object GetValor(DataSet ds)
        {
            return ds.Tables[0].Rows[0][0];
        }

        public static ArrayList GetValoresColumna(DataSet ds)
        {
            return GetValoresColumna(ds, 0);
        }

        /// <summary>
        /// Throws when the result has no table; DBNull cells are kept as DBNull.Value.
        /// </summary>
        public static ArrayList GetValoresColumna(DataSet ds, int columna)
        {
            var valores = new ArrayList();
            foreach(DataRow fila in ds.Tables[0].Rows)
                valores.Add(fila[columna]);
            return valores;
        }

        public static List<Object[]> GetTotalValores(DataSet ds)
        {
            var valores = new List<Object[]>();
            foreach(DataRow fila in ds.Tables[0].Rows)
                valores.Add(fila.ItemArray);
            return valores;
        }
    }
}
