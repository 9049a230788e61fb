using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Utilidades;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pruebas
{
	/// <summary>
	/// Tests run one at a time: PruebasOpt changes the process-wide working directory.
	/// </summary>
	public class PruebasUtilidades
	{
		[Fact]
		public void CadenaSustituyeYSeparaComandoYArgumentos()
		{
			Cadena c = new Cadena("md5sum <a> <b>");
			c.Parametros["a"] = "uno";
			c.Parametros["b"] = "dos";
			Assert.Equal("md5sum uno dos", c.ToString());
			Assert.Equal("md5sum", c.GetComando());
			Assert.Equal("uno dos", c.GetArgs());
			// With no space there is no command to split off, and it throws.
			Assert.Throws<ArgumentOutOfRangeException>(() => new Cadena("solo").GetComando());
		}

		[Fact]
		public void CadenaConvierteEntreCodificaciones()
		{
			// ñ has no ASCII form and becomes "?"; ISO-8859-1 keeps it.
			Assert.Equal("a?o", Cadena.Convertir("año", Encoding.UTF8, Encoding.ASCII));
			Assert.Equal("año", Cadena.Convertir("año", Encoding.UTF8, Encoding.GetEncoding("ISO-8859-1")));
		}

		[Fact]
		public void HashificadorCalculaGuardaYLeeHashes()
		{
			String archivo = Path.GetTempFileName();
			File.WriteAllText(archivo, "hola, año");
			// Known MD5 of "abc", in upper-case hex.
			Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Hashificador.GetMd5HashCadena("abc"));
			// The file, written as UTF-8, hashes like the string, so the string hash encodes the
			// same way.
			Assert.Equal(Hashificador.GetMd5HashCadena("hola, año"), Hashificador.GetMd5Hash(archivo));
			Assert.Equal(Hashificador.GetSha1HashCadena("hola, año"), Hashificador.GetSha1Hash(archivo));
			Assert.Equal(Hashificador.GetSha256HashCadena("hola, año"), Hashificador.GetSha256Hash(archivo));

			Hashificador.GenerarYGuardarMd5(archivo);
			Assert.Equal(Hashificador.GetMd5Hash(archivo), Hashificador.LoadMd5(archivo + ".hash"));
			// A missing file gives an empty hash, not an exception.
			Assert.Equal("", Hashificador.GetMd5Hash(archivo + ".no"));
		}

		[Fact]
		public void HashificadorComprimeYDescomprimeTextoNoAscii()
		{
			String texto = "Versión 2: añade ñandú y € " + new String('x', 1000);
			String comprimido = Hashificador.Comprimir(texto);
			// The 1000 repeated x's outweigh the Base64 growth of a third.
			Assert.True(comprimido.Length < texto.Length);
			Assert.Equal(texto, Hashificador.Descomprimir(comprimido));
		}

		[Fact]
		public void HebradorEjecutaEsperaYActualiza()
		{
			Hebrador hebrador = new Hebrador();
			int hechos = 0;
			hebrador.Crear(delegate { Interlocked.Increment(ref hechos); });
			hebrador.Crear(delegate { Interlocked.Increment(ref hechos); });
			hebrador.Esperar();
			Assert.Equal(2, hechos);
			// Esperar leaves no threads held.
			Assert.Equal(0, hebrador.Hilos);

			// The first thread has finished and the second still runs: only the second stays.
			ManualResetEvent seguir = new ManualResetEvent(false);
			hebrador.Crear(delegate { }).Join();
			Thread vivo = hebrador.Crear(delegate { seguir.WaitOne(); });
			hebrador.Actualizar();
			Assert.Equal(1, hebrador.Hilos);
			seguir.Set();
			vivo.Join();
			hebrador.Actualizar();
			Assert.Equal(0, hebrador.Hilos);
		}

		[Fact]
		public void HebradorParamPasaElParametroYEspera()
		{
			HebradorParam hebrador = new HebradorParam();
			int[] resultados = new int[2];
			for(int i = 0; i < 2; i++)
			{
				hebrador.Crear(delegate(Object n) { resultados[(int)n] = (int)n + 10; }, ThreadPriority.Normal, false, i);
			}
			hebrador.Comenzar();
			hebrador.Esperar();
			Assert.Equal(new int[] { 10, 11 }, resultados);
			Assert.Equal(0, hebrador.Hilos);

			// A background thread is started and waited for like any other.
			HiloParam fondo = new HiloParam(new Thread(delegate() { resultados[0] = 1; }) { IsBackground = true });
			fondo.Iniciar();
			fondo.Esperar();
			Assert.Equal(1, resultados[0]);
		}

		[Fact]
		public void HebradorParamBorraNoIniciadosYActualiza()
		{
			HebradorParam hebrador = new HebradorParam();
			// true starts the thread at once; the false one waits for Comenzar.
			HiloParam iniciado = hebrador.Crear(delegate { }, ThreadPriority.Normal, true);
			hebrador.Crear(delegate { }, ThreadPriority.Normal, false);
			hebrador.BorrarNoIniciados();
			Assert.Equal(1, hebrador.Hilos);
			hebrador.Esperar(iniciado);
			Assert.Equal(0, hebrador.Hilos);

			// Esperar returns while a thread is still unstarted, and keeps it.
			hebrador.Crear(delegate { }, ThreadPriority.Normal, true);
			hebrador.Crear(delegate { }, ThreadPriority.Normal, false);
			// Run on a task with a timeout so that a hang fails the test.
			Assert.True(Task.Run(() => hebrador.Esperar()).Wait(5000));
			Assert.Equal(1, hebrador.Hilos);
			hebrador.BorrarNoIniciados();

			ManualResetEvent seguir = new ManualResetEvent(false);
			hebrador.Crear(delegate { }, ThreadPriority.Normal, true).Esperar();
			HiloParam vivo = hebrador.Crear(delegate { seguir.WaitOne(); }, ThreadPriority.Normal, true);
			hebrador.Actualizar();
			Assert.Equal(1, hebrador.Hilos);
			seguir.Set();
			vivo.Esperar();
			hebrador.Actualizar();
			Assert.Equal(0, hebrador.Hilos);
		}

		[Fact]
		public void SistemaDevuelveSalidaYErrores()
		{
			String[] salida = Sistema.EjecutarYEsperar("sh", "-c \"echo salida; echo error >&2\"");
			// Standard output in [0], standard error in [1], with their line endings.
			Assert.Equal("salida\n", salida[0]);
			Assert.Equal("error\n", salida[1]);

			// A child that reads its input gets the end of it and ends.
			Assert.True(Task.Run(() => Sistema.EjecutarYEsperar("cat", "")).Wait(5000));
			// The overload without arguments behaves the same.
			Assert.True(Task.Run(() => Sistema.EjecutarYEsperar("cat")).Wait(5000));
		}
	}
}
