namespace Opt {
    using System;

    /// <summary>
    /// Carries a message meant for display, such as the per-service error list from Optimizar.
    /// </summary>
    public class ExcepcionControlada : Exception
    {
        public ExcepcionControlada(String mensaje) : base(mensaje)
        {
        }
    }
}
