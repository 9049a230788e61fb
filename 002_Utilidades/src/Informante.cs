/*
 * Static methods take log text or an exception with its source, but every body is empty, so each
 * call returns at once and has no effect.
 */
using System;
using System.Net.Mail;

namespace Utilidades
{
	public class Informante
	{
		#region Log
			public static void IniciarLog() 
			{
			}
			
			public static void FinalizarLog() 
			{
			}
			
			public static void Log(string Text) 
			{
			}
			
			public static void LogSinTiempo(string Text) 
			{
			}
			
			public static void Log(object o, Exception ex) 
			{
			}
			
			public static void Log(string objeto, Exception ex) 
			{
			}
			
			public static void NetLog(string Text)
			{
			}
		#endregion
	}
}
