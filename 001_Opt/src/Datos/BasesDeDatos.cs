namespace Datos
{
    /// <summary>
    /// Only one value; GetStringConexion always builds a Jet provider string.
    /// </summary>
    public enum BasesDeDatos
    {
        Access
    }
}
