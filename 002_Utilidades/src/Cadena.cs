/*
 * Holds a text with <name> placeholders and a dictionary of values for them; ToString fills the
 * placeholders, and the command and argument getters split the text at its first space.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Utilidades
{
	public class Cadena
	{
		#region Propiedades y Atributos
			private String texto;
			public String Texto 
			{
				get { return this.texto; }
				set { texto = value; }
			}
			private Dictionary<String, String> parametros;
			public Dictionary<String, String> Parametros
			{
				get { return this.parametros; }
				set { this.parametros = value; }
			}
		#endregion

		#region Métodos
			public Cadena(String texto)
			{
				this.Texto = texto;
				this.Parametros = new Dictionary<string, string>();
			}
			
			public String GetComando() 
			{
				// Reads the raw text, so placeholders stay unfilled; with no space, IndexOf gives
				// -1 and Substring throws.
				return Texto.Substring(0, Texto.IndexOf(" "));
			}
			
			/// <summary>
			/// Substituted text after its first space.
			/// </summary>
			public String GetArgs() 
			{
				String s = ToString();
				return s.Substring(s.IndexOf(" ") + 1);
			}
			
			public override String ToString() 
			{
				String s = Texto;
				foreach(String p in Parametros.Keys) 
				{
					// Example: "cp <a> <b>" with a=x and b=y becomes "cp x y".
					s = s.Replace("<" + p + ">", Parametros[p]);
				}
				return s;
			}
			
			public static string Convertir(string s, Encoding a, Encoding b)
			{
				byte[] original = a.GetBytes(s);
				return b.GetString(Encoding.Convert(a, b, original));
			}
		#endregion
	}
}
