namespace Pruebas
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using Mono.Data.Sqlite;
    using Opt;
    using Xunit;

    /// <summary>
    /// Each test runs in its own working directory, with an sbd.mdb made from sbd.sql plus the
    /// test's rows, and an scm.txt with the machine's services.
    /// </summary>
    public class PruebasOpt : IDisposable
    {
        private const String servicios =
            "INSERT INTO Servicio VALUES ('s1', 'S1', TRUE, FALSE, FALSE);" +
            "INSERT INTO Servicio VALUES ('s2', 'S2', TRUE, TRUE, FALSE);" +
            "INSERT INTO Servicio VALUES ('s3', 'S3', TRUE, FALSE, TRUE);" +
            "INSERT INTO Servicio VALUES ('s4', 'S4', FALSE, FALSE, FALSE);" +
            "INSERT INTO Servicio VALUES ('s5', 'S5', TRUE, FALSE, FALSE);";

        private readonly String anterior = Environment.CurrentDirectory;
        /// <summary>
        /// A fresh directory per instance, so no test sees another's sbd.mdb, scm.txt or
        /// servicios.est.
        /// </summary>
        private readonly String directorio = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public PruebasOpt()
        {
            String sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sbd.sql"));
            Environment.CurrentDirectory = Directory.CreateDirectory(directorio).FullName;
            // After the directory change, since sbd.mdb is a relative path.
            Crear(sql);
            File.WriteAllLines("scm.txt", new[] { "S1;Uno;Running", "s2;Dos;Running", "s3;Tres;Running", "s4;Cuatro;Running", "s5;Cinco;Stopped" });
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = anterior;
            // Left first, so later tests don't start in a deleted directory.
            Directory.Delete(directorio, true);
        }

        private static void Crear(String sql)
        {
            using(var conexion = new SqliteConnection("Data Source=sbd.mdb"))
            {
                conexion.Open();
                using(var comando = new SqliteCommand(sql, conexion))
                    comando.ExecuteNonQuery();
            }
        }

        private static String Estados()
        {
            // Lines "S1;Uno;Running" and "s5;Cinco;Stopped" give "S1;Uno;R s5;Cinco;S".
            return String.Join(" ", File.ReadAllLines("scm.txt")).Replace("Running", "R").Replace("Stopped", "S");
        }

        [Fact]
        public void OptimizarDetieneLosMarcadosYOtroOptimizadorLosRestaura()
        {
            // The three flags pick what Optimizar(seguridad, red) stops: s1 always, s2 only with
            // seguridad, s3 only with red, s4 never.
            Crear(servicios);
            var o = new Optimizador();
            o.Optimizar(true);
            // scm.txt names S1 in capitals; it is still expected stopped and restored like the row
            // s1. s5 was already stopped and stays so.
            Assert.Equal("S1;Uno;S s2;Dos;S s3;Tres;R s4;Cuatro;R s5;Cinco;S", Estados());
            o.Dispose();

            o = new Optimizador();
            o.Optimizar(true);
            // S1 and s2, stopped by the first Optimizador, are counted again, and Restaurar starts
            // them from the list that Dispose saved.
            Assert.Equal(2, o.ServiciosOptimizados);
            o.Restaurar();
            Assert.Equal("S1;Uno;R s2;Dos;R s3;Tres;R s4;Cuatro;R s5;Cinco;S", Estados());
            o.Optimizar(false, true);
            Assert.Equal("S1;Uno;S s2;Dos;R s3;Tres;S s4;Cuatro;R s5;Cinco;S", Estados());
            o.Dispose();
            Assert.True(File.Exists("servicios.est"));

            o = new Optimizador();
            o.Restaurar();
            o.Dispose();
            Assert.Equal("S1;Uno;R s2;Dos;R s3;Tres;R s4;Cuatro;R s5;Cinco;S", Estados());
            Assert.False(File.Exists("servicios.est"));
        }

        [Fact]
        public void OptimizarNombraElServicioQueNoSeDetieneYGuardaLosDemas()
        {
            Crear(servicios);
            // s1 cannot be stopped while StartPending; the failure still leaves s2 stopped and
            // saved.
            File.WriteAllLines("scm.txt", new[] { "s1;Uno;StartPending", "s2;Dos;Running" });
            var o = new Optimizador();
            var e = Assert.Throws<ExcepcionControlada>(() => o.Optimizar(true, true));
            Assert.StartsWith("s1: ", e.Message);
            o.Dispose();

            o = new Optimizador();
            Assert.Equal(new[] { "s2" }, o.Detenidos.ToArray());
            o.Dispose();
        }

        [Fact]
        public void ServicioDaSuNombreMostradoYSuEstadoActual()
        {
            var s = new Servicio("s5");
            // Expected in lower case, although scm.txt gives Cinco.
            Assert.Equal("cinco", s.ToString());
            Assert.True(s.Detenido);
            s.Iniciar();
            Assert.True(s.Iniciado);
        }

        [Fact]
        public void IniciarArrancaTodosLosMarcadosDetenidos()
        {
            Crear(servicios);
            // s1 and s5 start; s4 stays stopped because its first flag is false; s3, absent here,
            // gives no error.
            File.WriteAllLines("scm.txt", new[] { "s1;Uno;Stopped", "s2;Dos;Running", "s4;Cuatro;Stopped", "s5;Cinco;Stopped" });
            var o = new Optimizador();
            o.IniciarTodos();
            o.Dispose();
            Assert.Equal("s1;Uno;R s2;Dos;R s4;Cuatro;S s5;Cinco;R", Estados());
        }

        [Fact]
        public void VersionesYRecuentos()
        {
            var o = new Optimizador();
            Assert.Equal("desconocida", Optimizador.Version);
            Assert.Equal("desconocida", Optimizador.VersionBaseDatos);
            Assert.Equal("0", Optimizador.ServiciosBaseDatos);
            o.Dispose();

            Crear(servicios + "INSERT INTO Version VALUES (1, '1.9', ''), (2, '1.10', '');" +
                "INSERT INTO Cambios VALUES (7, '2026-01-02', 'a'), (3, '2026-01-01', 'b');");
            o = new Optimizador();
            // 1.10 must win over 1.9, which comparing the texts would not give.
            Assert.Equal("1.10", Optimizador.Version);
            Assert.Equal("7", Optimizador.VersionBaseDatos);
            Assert.Equal("5", Optimizador.ServiciosBaseDatos);
            o.Dispose();
        }

        [Fact]
        public void HistorialesDeCambios()
        {
            Crear("INSERT INTO Version VALUES (1, '1.0', ''), (2, '1.1', 'Mejoras');" +
                "INSERT INTO LineaVersion VALUES (2, '1.1', 'dos'), (1, '1.1', 'una\\nlinea'), (3, '1.0', 'it''s');" +
                "INSERT INTO Cambios VALUES (1, '2026-01-02', 'Primero'), (2, '2026-03-04', 'Segundo');");
            var o = new Optimizador();
            Assert.Equal("Versión 1.1\nMejoras\n* una\nlinea\n* dos\n\nVersión 1.0\n* it's\n\n", new CambiosPrograma().Cambios);
            // Newest date first, formatted in the current culture.
            Assert.Equal(new DateTime(2026, 3, 4).ToShortDateString() + "\nSegundo\n\n" +
                new DateTime(2026, 1, 2).ToShortDateString() + "\nPrimero\n\n", new CambiosBaseDatos().Cambios);
            o.Dispose();
        }

        [Fact]
        public void OpcionesSeGuardanEntreEjecuciones()
        {
            var o = new Optimizador();
            Assert.Equal("", o.Finalizar);
            o.Finalizar = "a\nb";
            o.Ejecutar = "c, d";
            o.Dispose();

            o = new Optimizador();
            Assert.Equal("a\nb", o.Finalizar);
            Assert.Equal("c, d", o.Ejecutar);
            o.Dispose();
        }

        [Fact]
        public void FinalizarTerminaElProcesoPorSuNombre()
        {
            // A copy under its own name, so finalizing by name ends only this process; no_existe
            // must not stop the list.
            File.Copy("/bin/sleep", "dormir_opt");
            var proceso = Process.Start(Path.GetFullPath("dormir_opt"), "30");
            var o = new Optimizador();
            o.Finalizar = "no_existe\ndormir_opt";
            o.FinalizarBatch();
            o.Dispose();
            Assert.True(proceso.WaitForExit(5000));
        }

        [Fact]
        public void EjecutarArrancaProgramaConArgumentos()
        {
            var o = new Optimizador();
            // Program and arguments are split at the comma. The file is polled for up to five
            // seconds after EjecutarBatch returns.
            o.Ejecutar = "touch, hecho.txt";
            o.EjecutarBatch();
            o.Dispose();
            for(int c = 0; c < 50 && !File.Exists("hecho.txt"); c++)
                Thread.Sleep(100);
            Assert.True(File.Exists("hecho.txt"));
        }

        [Fact]
        public void InicioBorraLaListaDeDetenidos()
        {
            Crear(servicios);
            var o = new Optimizador();
            o.Optimizar(false);
            o.Dispose();
            Assert.True(File.Exists("servicios.est"));
            Optimizador.OnWindowsStart();
            Assert.False(File.Exists("servicios.est"));
        }
    }
}
