namespace Opt
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using System.Text;

    public sealed class CambiosBaseDatos : ICambios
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

        public CambiosBaseDatos()
        {
            // Columns are read by position: index 1 is parsed as a date and index 2 is the
            // description, so the table column order matters.
            DataSet ds = Datos.BaseDatos.Consultar("SELECT * FROM Cambios ORDER BY cambio DESC");
            List<Object[]> totalC = Datos.BaseDatos.GetTotalValores(ds);
            StringBuilder temp = new StringBuilder();
            foreach(Object[] t in totalC)
            {
                // Fails with FormatException if the value is not a parseable date.
                temp.AppendLine(DateTime.Parse(t[1].ToString()).ToShortDateString());
                temp.AppendLine(t[2].ToString());
                temp.AppendLine();
            }
            Cambios = temp.ToString();
        }
    }
}
