using System;

namespace Intermec.Components
{
    #region Basic Component Interface
    //--------------------------------------------------------------//
    /// <summary>
    /// A standard interface that all components have
    /// </summary>
    public interface IComponent : IDisposable
    {
        /// <summary>
        /// The meaning of the parameters and the return value is set by each implementation.
        /// </summary>
        object Start(params object[] parameters);

        string ResourceRoot { get; }

        string Name { get; }

        bool Supported { get; }

    }
    #endregion
}
