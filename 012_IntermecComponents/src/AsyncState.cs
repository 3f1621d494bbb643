namespace Intermec.Components
{
    /// <summary>
    /// Class that holds an enumeration representing
    /// the state of a program's execution
    /// </summary>
    public class AsyncState
    {
        /// <summary>
        /// The state of the program execution
        /// </summary>
        public BasicState BasicState { get; private set; }

        /// <summary>
        /// Details about the state, can be null.
        /// </summary>
        public object Details
        {
            // Both values are set only by the constructor, so an instance never changes after it
            // is created.
            get;
            private set;
        }

        /// <summary>
        /// The constructor, saves the values passed in.
        /// </summary>
        /// <param name="state">The state of the program</param>
        /// <param name="details">Other details</param>
        public AsyncState(BasicState state, object details)
        {
            this.BasicState = state;
            this.Details = details;
        }
    }
}
