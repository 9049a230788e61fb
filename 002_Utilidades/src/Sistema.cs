/*
 * Reports the executable path and working directory, and launches external programs either without
 * waiting or waiting while capturing their output. The waiting versions return a two-element
 * array: standard output first, standard error second.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Utilidades
{
	public class Sistema
	{
		#region Propiedades
			public static string Ejecutable()
			{
				return Application.ExecutablePath;
			}
			
			public static string WorkingDirectory
			{
			  get {return Environment.CurrentDirectory; }
			}
		
			#region Metodos
				public static void Ejecutar(string comando, string args)
				{
					Process Ejecutador = new Process();
					ProcessStartInfo Ejecutable = new ProcessStartInfo(comando, args);
					// With shell execute off, comando must name an executable file rather than a
					// document for the shell to open.
					Ejecutable.UseShellExecute = false;
					Ejecutador.StartInfo = Ejecutable;
					Ejecutador.Start();
				}
				
				public static void Ejecutar(string comando)
				{
					Process Ejecutador = new Process();
					ProcessStartInfo Ejecutable = new ProcessStartInfo(comando);
					Ejecutador.StartInfo = Ejecutable;
					Ejecutador.Start();
				}
				
				public static string[] EjecutarYEsperar(string comando, string args)
				{
					Process Ejecutador = new Process();
					ProcessStartInfo Ejecutable = new ProcessStartInfo(comando, args);
					// StartInfo holds this same object, so the redirect settings made after still
					// apply when Start runs.
					Ejecutador.StartInfo = Ejecutable;
					Ejecutable.RedirectStandardInput = 
						Ejecutable.RedirectStandardOutput = 
						Ejecutable.RedirectStandardError = true;
					Ejecutable.UseShellExecute = false;
					Ejecutador.Start();
					// Closing stdin gives the child end-of-input at once instead of leaving it
					// waiting on input.
					Ejecutador.StandardInput.Close();
					// Stderr is drained in the background while stdout is read, so a full stderr
					// pipe cannot block the child while this thread waits on stdout.
					var error = Ejecutador.StandardError.ReadToEndAsync();
					string salida = Ejecutador.StandardOutput.ReadToEnd();
					Ejecutador.WaitForExit();
					
					return new string[] {
						salida, 
						error.Result};
				}
				
				public static string[] EjecutarYEsperar(string comando)
				{
					Process Ejecutador = new Process();
					ProcessStartInfo Ejecutable = new ProcessStartInfo(comando);
					Ejecutador.StartInfo = Ejecutable;
					Ejecutable.RedirectStandardInput = 
						Ejecutable.RedirectStandardOutput = 
						Ejecutable.RedirectStandardError = true;
					Ejecutable.UseShellExecute = false;
					Ejecutador.Start();
					Ejecutador.StandardInput.Close();
					var error = Ejecutador.StandardError.ReadToEndAsync();
					string salida = Ejecutador.StandardOutput.ReadToEnd();
					Ejecutador.WaitForExit();
					
					return new string[] {
						salida, 
						error.Result};
				}
			#endregion
		#endregion
	}
}
