/*
 * Contract for running an external process synchronously with an int result, optionally with a
 * timeout, or asynchronously, and for killing it and reading its ID, running and exit state.
 */
namespace Intermec.Components
{
    using System;

    public interface IStandAlone : IDisposable
    {
        /// <param name="args">Arguments to be passed to the external process</param>
        int RunSynchronously(string[] args);
        int RunSynchronously(string[] args, int timeout);
        void RunAsynchronously(string[] args);
        void Kill();
        int ID
        {
            get;
        }
        event EventHandler Exited;
        bool Running
        {
            get;
        }
        bool Hosted
        {
            get;
            set;
        }
    }
}
