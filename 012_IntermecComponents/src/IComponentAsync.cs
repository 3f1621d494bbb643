/*
 * Declares asynchronous component start and stop with a state-change event, plus a BasicState
 * enumeration of lifecycle states.
 */
namespace Intermec.Components
{
    public delegate void AsyncStateChange(AsyncState state);

    public interface IComponentAsync : System.IDisposable
    {
        object StartAsync(params object[] parameters);
        object Stop();

        AsyncState CurrentState { get; }

        event AsyncStateChange StateChanged;
    }

    public enum BasicState
    {
        NotRunning,
        Starting,
        Started,
        Stopping,
        Stopped,
        Faulted,
        // Names that callers use for the states above
        Ready = Started,
        Running = Started,
        Transitioning = Stopped,
        Complete = Stopped,
        Completed = Stopped,
        Done = Stopped,
        Finished = Stopped,
        Error = Faulted,
    }
}
