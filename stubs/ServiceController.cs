// Stand-in for the Windows service manager, which Mono on Linux doesn't implement: the machine's
// services are the lines of scm.txt in the working directory, "name;display name;status", the
// status a ServiceControllerStatus name. Stop and Start rewrite the status in that file. As on
// Windows, Status keeps the state read when the controller was listed until Refresh.
namespace System.ServiceProcess
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    internal class ServiceController
    {
        private const String archivo = "scm.txt";

        private String serviceName;
        private String displayName;
        private ServiceControllerStatus status;

        public String ServiceName
        {
            get
            {
                return serviceName;
            }
        }

        public String DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                return status;
            }
        }

        /// <summary>
        /// Here CanStop only checks the status read; Windows reports whether the service accepts a
        /// stop request, which can be false while it runs.
        /// </summary>
        public bool CanStop
        {
            get
            {
                return Status != ServiceControllerStatus.Stopped;
            }
        }

        private ServiceController(String[] campos)
        {
            serviceName = campos[0];
            displayName = campos[1];
            status = Estado(campos);
        }

        public void Refresh()
        {
            status = Actual();
        }

        public static ServiceController[] GetServices()
        {
            var servicios = new List<ServiceController>();
            foreach(String[] campos in Leer())
                servicios.Add(new ServiceController(campos));
            return servicios.ToArray();
        }

        public void Stop()
        {
            ServiceControllerStatus estado = Actual();
            if(estado != ServiceControllerStatus.Running && estado != ServiceControllerStatus.Paused)
                throw new InvalidOperationException("No se puede detener " + serviceName + " en estado " + estado + ".");
            Escribir(ServiceControllerStatus.Stopped);
        }

        public void Start()
        {
            ServiceControllerStatus estado = Actual();
            if(estado != ServiceControllerStatus.Stopped)
                throw new InvalidOperationException("No se puede iniciar " + serviceName + " en estado " + estado + ".");
            Escribir(ServiceControllerStatus.Running);
        }

        public void WaitForStatus(ServiceControllerStatus estado)
        {
            for(Refresh(); Status != estado; Refresh())
                Thread.Sleep(100);
        }

        private ServiceControllerStatus Actual()
        {
            foreach(String[] campos in Leer())
                if(campos[0] == serviceName)
                    return Estado(campos);
            throw new InvalidOperationException("El servicio " + serviceName + " no existe.");
        }

        private static ServiceControllerStatus Estado(String[] campos)
        {
            return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), campos[2]);
        }

        private static List<String[]> Leer()
        {
            var lineas = new List<String[]>();
            foreach(String linea in File.ReadAllLines(archivo))
            {
                String[] campos = linea.Split(';');
                if(campos.Length == 3)
                    lineas.Add(campos);
            }
            return lineas;
        }

        private void Escribir(ServiceControllerStatus estado)
        {
            String[] lineas = File.ReadAllLines(archivo);
            for(int c = 0; c < lineas.Length; c++)
                if(lineas[c].Split(';')[0] == serviceName)
                    lineas[c] = serviceName + ";" + displayName + ";" + estado;
            File.WriteAllLines(archivo, lineas);
        }
    }
}
