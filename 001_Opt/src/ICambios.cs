namespace Opt {
    using System;

    /// <summary>
    /// Change history rendered as one display-ready text block.
    /// </summary>
    public interface ICambios
    {
        String Cambios { get; }
    }
}
