namespace Opt
{
    using System;

    public static class Programa
    {
        private const String uso = "uso: Opt servicios | optimizar [seguridad] [red] | restaurar | iniciar | version | cambios | cambiosbd | opciones [finalizar|ejecutar L1 L2 ...] | finalizar | ejecutar | inicio";

        private static readonly String[] trabajos = { "servicios", "optimizar", "restaurar", "iniciar", "version", "cambios", "cambiosbd", "opciones", "finalizar", "ejecutar", "inicio" };

        public static int Main(String[] args)
        {
            // Exit code 1 for no or unknown job and for an ExcepcionControlada; 0 otherwise.
            if(args.Length == 0 || Array.IndexOf(trabajos, args[0]) < 0)
            {
                Console.WriteLine(uso);
                return 1;
            }
            // Handled before an Optimizador is made, so no Dispose runs for it.
            if(args[0] == "inicio")
            {
                Optimizador.OnWindowsStart();
                return 0;
            }

            var optimizador = new Optimizador();
            try
            {
                switch(args[0])
                {
                    case "servicios":
                        foreach(Servicio s in optimizador.Servicios)
                            Console.WriteLine("{0}; {1}; {2}", s.Nombre, s.NombreMostrado, s.Iniciado ? "iniciado" : "no iniciado");
                        break;
                    case "optimizar":
                        // Flags count anywhere after the job, in any order: "optimizar red" gives
                        // Optimizar(false, true).
                        optimizador.Optimizar(Array.IndexOf(args, "seguridad") > 0, Array.IndexOf(args, "red") > 0);
                        Console.WriteLine("Servicios optimizados: " + optimizador.ServiciosOptimizados);
                        break;
                    case "restaurar":
                        optimizador.Restaurar();
                        break;
                    case "iniciar":
                        optimizador.IniciarTodos();
                        break;
                    case "version":
                        Console.WriteLine("Versión: " + Optimizador.Version);
                        Console.WriteLine("Versión de la base de datos: " + Optimizador.VersionBaseDatos);
                        Console.WriteLine("Servicios en la base de datos: " + Optimizador.ServiciosBaseDatos);
                        Console.WriteLine("Servicios optimizados: " + optimizador.ServiciosOptimizados);
                        break;
                    case "cambios":
                        Console.Write(new CambiosPrograma().Cambios);
                        break;
                    case "cambiosbd":
                        Console.Write(new CambiosBaseDatos().Cambios);
                        break;
                    case "opciones":
                        // The lists keep one line per argument.
                        if(args.Length > 1 && args[1] == "finalizar")
                            optimizador.Finalizar = String.Join("\n", args, 2, args.Length - 2);
                        // With no further arguments the list is set empty; any other second
                        // argument only prints both lists.
                        if(args.Length > 1 && args[1] == "ejecutar")
                            optimizador.Ejecutar = String.Join("\n", args, 2, args.Length - 2);
                        Console.WriteLine("Finalizar:");
                        Console.WriteLine(optimizador.Finalizar);
                        Console.WriteLine("Ejecutar:");
                        Console.WriteLine(optimizador.Ejecutar);
                        break;
                    case "finalizar":
                        optimizador.FinalizarBatch();
                        break;
                    case "ejecutar":
                        optimizador.EjecutarBatch();
                        break;
                }
                // The finally block still runs Dispose after this return.
                return 0;
            }
            catch(ExcepcionControlada e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            finally
            {
                // Saves the options and the stopped list.
                optimizador.Dispose();
            }
        }
    }
}
