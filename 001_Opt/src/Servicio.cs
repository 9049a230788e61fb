namespace Opt
{
    using System;
    using System.ServiceProcess;

    [Serializable]
    public class Servicio
    {
        private ServiceController s;
        private string nombre;
        private string nombreMostrado;

        public string Nombre
        {
            get
            {
                return nombre;
            }
            set
            {
                // Stored lower-cased so the case-insensitive match below can compare against it
                // directly; the first service whose service name or display name matches is bound.
                nombre = value.ToLower();
                // If nothing matches, the controller stays null, so Iniciado and Detenido both
                // report false.
                foreach(ServiceController sc in ServiceController.GetServices())
                    if(sc.ServiceName.ToLower().Equals(Nombre) || sc.DisplayName.ToLower().Equals(Nombre))
                    {
                        s = sc;
                        NombreMostrado = sc.DisplayName;
                        break;
                    }
            }
        }

        public string NombreMostrado
        {
            get
            {
                return nombreMostrado;
            }
            set
            {
                nombreMostrado = value.ToLower();
            }
        }

        public bool Iniciado
        {
            get
            {
                if(s != null)
                    s.Refresh();
                return s != null && !s.Status.Equals(ServiceControllerStatus.Stopped);
            }
        }

        public bool Detenido
        {
            get
            {
                if(s != null)
                    s.Refresh();
                return s != null && s.Status.Equals(ServiceControllerStatus.Stopped);
            }
        }

        /// <summary>
        /// The display name is the one found during lookup, empty when nothing matches.
        /// </summary>
        public Servicio(string nombre)
        {
            NombreMostrado = "";
            Nombre = nombre;
        }

        public Servicio(string nombre, string nombreMostrado)
        {
            Nombre = nombre;
            NombreMostrado = nombreMostrado;
        }

        public void Iniciar()
        {
            // Does not wait for the service to reach Running.
            s.Start();
        }

        public void Detener()
        {
            // Services that refuse to stop are skipped silently; the call blocks until the stop
            // completes.
            if(s.CanStop)
            {
                s.Stop();
                s.WaitForStatus(ServiceControllerStatus.Stopped);
            }
        }

        public override string ToString()
        {
            return NombreMostrado;
        }
    }
}
