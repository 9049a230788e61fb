namespace Datos
{
    using System;
    using System.IO;

    public static class Archivos
    {
        public static bool Existe(String archivo)
        {
            return File.Exists(archivo);
        }

        /// <summary>
        /// File.Delete does not throw when the file is missing.
        /// </summary>
        public static void Borrar(String archivo)
        {
            File.Delete(archivo);
        }
    }
}
