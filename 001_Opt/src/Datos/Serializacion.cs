namespace Datos
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    public static class Serializacion
    {
        /// <summary>
        /// FileMode.Create overwrites an existing file.
        /// </summary>
        public static void Serializar(String archivo, Object objeto)
        {
            using(var f = new FileStream(archivo, FileMode.Create))
                new BinaryFormatter().Serialize(f, objeto);
        }

        /// <summary>
        /// FileMode.Open throws if the file is missing; check with Archivos.Existe first.
        /// </summary>
        public static Object Deserializar(String archivo)
        {
            using(var f = new FileStream(archivo, FileMode.Open))
                return new BinaryFormatter().Deserialize(f);
        }
    }
}
