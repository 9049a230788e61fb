namespace Opt {
    using System;
    using System.Collections;
    using System.Data;
    using System.Text;

    public sealed class CambiosPrograma : ICambios
    {
        private String cambios;

        public String Cambios
        {
            get
            {
                return cambios;
            }
            private set
            {
                cambios = value;
            }
        }

        public CambiosPrograma()
        {
            // Versions are ordered as text, so "10" sorts before "9" under DESC.
            DataSet ds = Datos.BaseDatos.Consultar("SELECT v.version, v.detalles FROM Version v ORDER BY v.version DESC");
            ArrayList versions = Datos.BaseDatos.GetValoresColumna(ds);
            ArrayList detalles = Datos.BaseDatos.GetValoresColumna(ds, 1);
            StringBuilder temp = new StringBuilder();
            int cd = 0;
            String version;
            String det;
            foreach(Object o in versions)
            {
                version = o.ToString();
                // detalles is indexed in step with versions since both come from the same rows.
                det = detalles[cd++].ToString();
                temp.Append("Versión ");
                temp.AppendLine(version);
                // Single quotes are doubled to keep the version literal valid inside the SQL
                // string.
                ds = Datos.BaseDatos.Consultar(String.Format("SELECT id, detalles FROM LineaVersion WHERE version = '{0}' ORDER BY id", version.Replace("'", "''")));
                ArrayList lineas = Datos.BaseDatos.GetValoresColumna(ds, 1);
                if(det.Length > 0)
                    temp.AppendLine(det);
                foreach(Object linea in lineas)
                {
                    temp.Append("* ");
                    temp.AppendLine(ProcesarLinea(linea.ToString()));
                }
                temp.AppendLine();
            }
            Cambios = temp.ToString();
        }

        /// <summary>
        /// Turns the two-character escape backslash-n stored in the database into a real line
        /// break.
        /// </summary>
        private String ProcesarLinea(String linea)
        {
            return linea.Replace(@"\n", "\n");
        }
    }
}
