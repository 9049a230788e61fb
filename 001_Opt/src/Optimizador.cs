namespace Opt
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.ServiceProcess;
    using System.Text;
    using Datos;

    /// <summary>
    /// Stops the services flagged in the Servicio table and remembers which ones it stopped, so
    /// only those are restarted later.
    /// </summary>
    public class Optimizador
    {
        /// <summary>
        /// Holds the stopped-service names between runs; OnWindowsStart deletes it, since after a
        /// reboot the list no longer describes the machine.
        /// </summary>
        private const String detenidosFile = "servicios.est";
        private const String finalizarFile = "finalizar.opc";
        private const String ejecutarFile = "ejecutar.opc";

        private List<String> detenidos;
        private String finalizar = "";
        private String ejecutar = "";

        public static String Version
        {
            get
            {
                try
                {
                    // Picks the row with the largest id: the subquery collects every id that has a
                    // larger one, and NOT IN leaves only the maximum.
                    var temp = BaseDatos.Consultar("SELECT v.version FROM Version v WHERE v.id NOT IN(SELECT v1.id FROM Version AS v1, Version AS v2 WHERE v1.id < v2.id)");
                    return BaseDatos.GetValor(temp).ToString();
                }
                catch(Exception)
                {
                    return "desconocida";
                }
            }
        }

        public static String ServiciosBaseDatos
        {
            get
            {
                try
                {
                    var temp = BaseDatos.Consultar("SELECT COUNT(*) FROM Servicio");
                    return BaseDatos.GetValor(temp).ToString();
                }
                catch(Exception)
                {
                    return "desconocida";
                }
            }
        }

        public static String VersionBaseDatos
        {
            get
            {
                try
                {
                    // Same max-by-exclusion pattern, keeping the row with the largest cambio
                    // value.
                    var temp = BaseDatos.Consultar("SELECT cambio FROM Cambios WHERE cambio NOT IN(SELECT c1.cambio FROM Cambios AS c1, Cambios AS c2 WHERE c1.cambio < c2.cambio)");
                    return BaseDatos.GetValor(temp).ToString();
                }
                catch(Exception)
                {
                    return "desconocida";
                }
            }
        }

        public int ServiciosOptimizados
        {
            get
            {
                return Detenidos.Count;
            }
        }

        public List<Servicio> Servicios
        {
            get
            {
                return ObtenerProcesos(true, true);
            }
        }

        public List<String> Detenidos
        {
            get
            {
                return detenidos;
            }
            set
            {
                detenidos = value;
            }
        }

        public String Finalizar
        {
            get
            {
                return finalizar;
            }
            set
            {
                finalizar = value;
            }
        }

        public String Ejecutar
        {
            get
            {
                return ejecutar;
            }
            set
            {
                ejecutar = value;
            }
        }

        public Optimizador()
        {
            // Access database file, resolved relative to the working directory.
            var stringConexion = BaseDatos.GetStringConexion(BasesDeDatos.Access, @"sbd.mdb");
            BaseDatos.Conectar(stringConexion);

            // Must run after connecting; order of the two loads is independent.
            CargarDetenidos();
            CargarOpciones();
        }

        private void CargarOpciones()
        {
            try
            {
                // A missing or unreadable file falls back to writing the current (empty) option
                // strings, creating both files.
                Ejecutar = Serializacion.Deserializar(ejecutarFile).ToString();
                Finalizar = Serializacion.Deserializar(finalizarFile).ToString();
            }
            catch(Exception)
            {
                GuardarOpciones();
            }
        }

        private void GuardarOpciones()
        {
            try
            {
                Serializacion.Serializar(ejecutarFile, Ejecutar);
                Serializacion.Serializar(finalizarFile, Finalizar);
            }
            catch(Exception)
            {
                
            }
        }

        private void CargarDetenidos()
        {
            try
            {
                if(Archivos.Existe(detenidosFile))
                {
                    // The file is deleted right after loading, so a crash before Dispose loses the
                    // list; GuardarDetenidos rewrites it.
                    Detenidos = (List<String>)Serializacion.Deserializar(detenidosFile);
                    Archivos.Borrar(detenidosFile);
                }
                else
                    Detenidos = new List<String>();
            }
            catch(Exception)
            {
                // A corrupt file is discarded rather than retried on every start.
                Detenidos = new List<String>();
                if(Archivos.Existe(detenidosFile))
                    Archivos.Borrar(detenidosFile);
            }
        }

        private void GuardarDetenidos()
        {
            try
            {
                // An empty list is represented by the absence of the file, not by an empty
                // serialized list.
                if(Detenidos.Count > 0)
                    Serializacion.Serializar(detenidosFile, Detenidos);
                else
                    if(Archivos.Existe(detenidosFile))
                        Archivos.Borrar(detenidosFile);
            }
            catch(Exception)
            {
            }
        }

        public static void OnWindowsStart()
        {
            if(Archivos.Existe(detenidosFile))
                Archivos.Borrar(detenidosFile);
        }

        /// <summary>
        /// Not IDisposable; callers must invoke it explicitly to persist options and the stopped
        /// list.
        /// </summary>
        public void Dispose()
        {
            GuardarOpciones();
            GuardarDetenidos();
            BaseDatos.Desconectar();
        }

        public List<Servicio> ObtenerProcesos(bool seguridad, bool red)
        {
            // seguridad and red widen the set: false excludes services flagged as security- or
            // network-related.
            String consulta = "SELECT nombre, nombreMostrado FROM Servicio WHERE finalizar = TRUE";
            if(!seguridad)
                consulta += " AND seguridad = FALSE";
            if(!red)
                consulta += " AND afectaRed = FALSE";

            DataSet procesos = BaseDatos.Consultar(consulta);
            var procs = new List<Servicio>();
            if(!BaseDatos.EstaVacio(procesos))
            {
                ArrayList lista = BaseDatos.GetValoresColumna(procesos);
                // Column 0 is nombre and column 1 is nombreMostrado, matching the SELECT order.
                ArrayList listaNM = BaseDatos.GetValoresColumna(procesos, 1);
                for(int c = 0; c < lista.Count; c++)
                    procs.Add(new Servicio(lista[c].ToString(), listaNM[c].ToString()));
            }
            return procs;
        }

        public void Optimizar(bool seguridad)
        {
            Optimizar(seguridad, false);
        }

        public void Optimizar(bool seguridad, bool red)
        {
            var errores = new StringBuilder();
            List<Servicio> procesos = ObtenerProcesos(seguridad, red);

            foreach(Servicio proc in procesos)
            {
                try
                {
                    if(proc.Iniciado)
                    {
                        proc.Detener();
                        // Only services that were running and stopped without error are recorded,
                        // so Restaurar restarts nothing the user had already stopped; a name kept
                        // from an earlier run is not added twice.
                        if(!Detenidos.Contains(proc.Nombre))
                            Detenidos.Add(proc.Nombre);
                    }
                }
                catch(Exception e)
                {
                    errores.Append(proc.Nombre);
                    errores.Append(": ");
                    errores.AppendLine(e.Message);
                }
            }

            // Saved before throwing so successfully stopped services are still restorable when
            // some failed.
            GuardarDetenidos();
            if(errores.Length > 0)
                throw new ExcepcionControlada(errores.ToString());
        }

        /// <summary>
        /// Starts every listed service that is stopped, regardless of whether this program stopped
        /// it.
        /// </summary>
        public void IniciarTodos()
        {
            List<Servicio> procesos = ObtenerProcesos(true, true);
            foreach(Servicio proc in procesos)
            {
                if(proc.Detenido)
                    proc.Iniciar();
            }
            Detenidos.Clear();
            GuardarDetenidos();
        }

        public void Restaurar()
        {
            foreach(String d in Detenidos)
            {
                Servicio s = new Servicio(d);
                if(s.Detenido)
                    s.Iniciar();
            }
            Detenidos.Clear();
            GuardarDetenidos();
        }

        private List<String> ObtenerProcesos(String s)
        {
            var procesos = new List<String>();
            // One entry per line; "a\n\nb" yields "a", "", "b", and a trailing newline adds no
            // empty entry.
            while(s.Length > 0)
            {
                String proc;
                if(s.Contains("\n"))
                {
                    proc = s.Substring(0, s.IndexOf("\n"));
                    s = s.Substring(s.IndexOf("\n") + 1);
                }
                else
                {
                    proc = s;
                    s = "";
                }
                procesos.Add(proc);
            }
            return procesos;
        }

        private List<Process> CrearProcesos(String s)
        {
            var procesos = new List<Process>();
            while(s.Length > 0)
            {
                String proc;
                if(s.Contains("\n"))
                {
                    proc = s.Substring(0, s.IndexOf("\n"));
                    s = s.Substring(s.IndexOf("\n") + 1);
                }
                else
                {
                    proc = s;
                    s = "";
                }
                String argumentos = "";
                // Each line is "program,arguments"; leading spaces after the first comma are
                // trimmed, e.g. "notepad, x.txt" gives arguments "x.txt".
                if(proc.Contains(","))
                {
                    var procAux = proc;
                    proc = procAux.Substring(0, procAux.IndexOf(","));
                    argumentos = procAux.Substring(procAux.IndexOf(",") + 1);
                    while(argumentos.StartsWith(" "))
                        argumentos = argumentos.Substring(1);
                }
                try
                {
                    ProcessStartInfo psi;
                    if(argumentos.Length > 0)
                        psi = new ProcessStartInfo(proc, argumentos);
                    else
                        psi = new ProcessStartInfo(proc);
                    var p = new Process();
                    p.StartInfo = psi;
                    procesos.Add(p);
                }
                catch(Exception)
                {
                }
            }
            return procesos;
        }

        public void FinalizarBatch()
        {
            List<String> procesos = ObtenerProcesos(Finalizar);
            foreach(String proceso in procesos)
            {
                try
                {
                    // Expects the process name without ".exe"; only the first matching instance is
                    // killed.
                    Process[] ps = Process.GetProcessesByName(proceso);
                    if(ps.Length > 0)
                        ps[0].Kill();
                }
                catch(Exception)
                {
                }
            }
        }

        public void EjecutarBatch()
        {
            List<Process> procesos = CrearProcesos(Ejecutar);
            foreach(Process proceso in procesos)
            {
                try
                {
                    proceso.Start();
                }
                catch(Exception)
                {
                }
            }
        }
    }
}
