/*
 * Computes MD5, SHA-1 and SHA-256 digests of files or UTF-8 text as uppercase hex, giving an empty
 * string when hashing throws; a file's MD5 can be saved beside it and read back. Comprimir packs
 * text as length-prefixed gzip in Base64, which Descomprimir unpacks.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Net.Mail;
using System.IO.Compression;

namespace Utilidades
{
	/* Metodos estaticos que generan hashificaciones de un archivo.
	 * Posee métodos para hashificar en MD5, SHA1 y SHA256.
	 */
	public static class Hashificador
	{
		public static string GetMd5Hash(string archivo)
		{
			return getHash(archivo, new MD5CryptoServiceProvider());
		}

		public static string GetSha1Hash(string archivo)
		{
			return getHash(archivo, new SHA1Managed());
		}

		public static string GetSha256Hash(string archivo)
		{
			return getHash(archivo, new SHA256Managed());
		}

		private static string getHash(string archivo, HashAlgorithm hash)
		{
			FileStream f = null;
			try
			{
				f = new FileStream(archivo, FileMode.Open, FileAccess.Read, FileShare.Read);
				f.Seek(0, SeekOrigin.Begin);
				byte[] hashValue = hash.ComputeHash(f);
				StringBuilder sb = new StringBuilder();
				foreach (byte bt in hashValue)
				{
					// Two uppercase hex digits per byte, so MD5 gives 32 characters, SHA-1 40 and
					// SHA-256 64.
					sb.Append(bt.ToString("X2"));
				}
				f.Close();
				return sb.ToString();
			}
			catch (Exception)
			{
			  if (f != null)
			    f.Close();
				// Any failure, such as a missing or locked file, yields an empty string rather
				// than an exception.
				return "";
			}
		}

		public static string GetMd5HashCadena(string cadena)
		{
			return getHashCadena(cadena, new MD5CryptoServiceProvider());
		}

		public static string GetSha1HashCadena(string cadena)
		{
			return getHashCadena(cadena, new SHA1Managed());
		}

		public static string GetSha256HashCadena(string cadena)
		{
			return getHashCadena(cadena, new SHA256Managed());
		}

		/// <summary>
		/// Text is encoded as UTF-8 before hashing, so it hashes like a UTF-8 file with that text.
		/// </summary>
		private static string getHashCadena(string cadena, HashAlgorithm hash)
		{
			try
			{
				byte[] hashValue = hash.ComputeHash(Encoding.UTF8.GetBytes(cadena));
				StringBuilder sb = new StringBuilder();
				foreach (byte bt in hashValue)
				{
					sb.Append(bt.ToString("X2"));
				}
				return sb.ToString();
			}
			catch (Exception)
			{
				return "";
			}
		}
		
		public static void GenerarYGuardarMd5(string file)
		{
			// If hashing fails, the empty string is still written, leaving an empty line in the
			// side file.
			string val = GetMd5Hash(file);
			
			// The digest goes to the path plus ".hash"; an existing file there is overwritten.
			StreamWriter w = new StreamWriter(file+".hash");
			w.WriteLine(val);
			w.Close();
		}

		public static string LoadMd5(string file)
		{
			// Reads the first line of the path given, so pass the ".hash" path for what
			// GenerarYGuardarMd5 wrote; an empty file gives null.
			StreamReader r = new StreamReader(file);
			string txt = r.ReadLine();
			r.Close();
			
			return txt;
		}
		
		public static string Comprimir(string text) 
		{
			#region Comprimir
				var raw = Encoding.UTF8.GetBytes(text);
				var compressedStream = new MemoryStream();
				// leaveOpen is true so the memory stream survives disposal of the gzip stream,
				// which is what flushes the final compressed bytes.
				using (var zipStream = new GZipStream(compressedStream, CompressionMode.Compress, true))
				{
					zipStream.Write(raw, 0, raw.Length);
				}
				compressedStream.Position = 0;
				var b = new byte[compressedStream.Length];
				compressedStream.Read(b, 0, b.Length);
				var gzBuffer = new byte[b.Length + 4];
				System.Buffer.BlockCopy(b, 0, gzBuffer, 4, b.Length);
				// The first four bytes hold the uncompressed UTF-8 byte count in machine byte
				// order; for "hola" that is 4.
				System.Buffer.BlockCopy(BitConverter.GetBytes(raw.Length), 0, gzBuffer, 0, 4);
				return Convert.ToBase64String(gzBuffer);
			#endregion
		}

		public static string Descomprimir(string text) 
		{
			#region Descomprimir
				var gzBuffer = Convert.FromBase64String(text);
				using (var memoryStream = new MemoryStream())
				{
					int msgLength = BitConverter.ToInt32(gzBuffer, 0);
					memoryStream.Write(gzBuffer, 4, gzBuffer.Length - 4);

					var buffer = new byte[msgLength];

					memoryStream.Position = 0;
					using (var gZipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
					{
						// Read may return fewer bytes than asked, so it is called until the buffer is
						// full.
						int leidos = 0, n;
						while(leidos < buffer.Length && (n = gZipStream.Read(buffer, leidos, buffer.Length - leidos)) > 0)
							leidos += n;
					}
					return Encoding.UTF8.GetString(buffer);
				}
			#endregion
		}
		
	}
}
