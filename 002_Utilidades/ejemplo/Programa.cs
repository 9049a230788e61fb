using System;
using System.IO;
using System.Threading;
using Utilidades;

namespace Ejemplo
{
	/*
	 * Hashes, .hash, compresión y un comando con parámetros sobre el archivo que se indica.
	 */
	public class Programa
	{
		public static void Main(String[] args)
		{
			String archivo = args[0];
			String[] nombres = { "MD5", "SHA1", "SHA256" };
			Func<String, String>[] funciones = { Hashificador.GetMd5Hash, Hashificador.GetSha1Hash, Hashificador.GetSha256Hash };
			String[] hashes = new String[3];

			// Un hilo por hash, cada uno con su índice como parámetro.
			HebradorParam hebrador = new HebradorParam();
			for(int i = 0; i < 3; i++)
			{
				// The index goes in as the parameter: a captured i would be the shared loop
				// variable, 3 by the time the threads run.
				hebrador.Crear(delegate(Object n) { hashes[(int)n] = funciones[(int)n](archivo); }, ThreadPriority.Normal, false, i);
			}
			hebrador.Comenzar();
			// Every thread must end before hashes is read.
			hebrador.Esperar();
			for(int i = 0; i < 3; i++)
			{
				Console.WriteLine("{0}: {1}", nombres[i], hashes[i]);
			}

			Hashificador.GenerarYGuardarMd5(archivo);
			Console.WriteLine("{0}.hash: {1}", archivo, Hashificador.LoadMd5(archivo + ".hash"));

			String texto = File.ReadAllText(archivo);
			String comprimido = Hashificador.Comprimir(texto);
			Console.WriteLine("Comprimido: {0} caracteres Base64 de {1}", comprimido.Length, texto.Length);
			Console.WriteLine(Hashificador.Descomprimir(comprimido) == texto ? "Descomprimido: entero" : "Descomprimido: distinto");

			// The quotes keep a path with spaces as one argument.
			Cadena comando = new Cadena("md5sum \"<archivo>\"");
			comando.Parametros["archivo"] = archivo;
			String[] salida = Sistema.EjecutarYEsperar(comando.GetComando(), comando.GetArgs());
			// salida[0] is standard output and salida[1] standard error.
			Console.Write("{0} {1}: {2}{3}", comando.GetComando(), comando.GetArgs(), salida[0], salida[1]);
		}
	}
}
