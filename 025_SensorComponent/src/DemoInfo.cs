using System;

namespace SensorComponent
{
    /// <summary>
    /// One demo of the selection list: the types of its screens, which sensor model feeds it, and
    /// the screens created for its current run.
    /// </summary>
    public class DemoInfo
    {
        public string Name { get; set; }

        public Type MainScreenType { get; set; }

        /// <summary>
        /// Null when the demo opens straight on its main screen.
        /// </summary>
        public Type InstructionsScreenType { get; set; }

        /// <summary>
        /// True when the demo reads the high speed (ISL) model, false for the normal (IDL) one.
        /// </summary>
        public bool NeedHighSpeedModel { get; set; }

        public IDisposableView MainScreen { get; set; }

        public IDisposableView InstructionsScreen { get; set; }
    }
}
