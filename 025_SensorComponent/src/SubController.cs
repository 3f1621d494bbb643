using System;
using Intermec.Components;

namespace SensorComponent
{
    /// <summary>
    /// Base class for the sensor components (AntiTheft, Inactivity, Pedometer, and others)
    /// 
    /// Each of them have their own version of this class inheriting from this class.  This class provides
    /// convenience for both the host and the subcomponent. First, since it overloads the base class method
    /// Start(parameters) to make sure that the name of the instance is passed along as a parameter, the host
    /// doesn't have to remember that each instance always has to be started with it's name.  And second, it's
    /// used internally by the instance to determine what name it was started with.
    /// </summary>
	public class SubController : Controller
    {
#region Methods for Host

        /// <summary>
        /// This overloaded method, from the base class Controller, inserts the name of the instance
        /// as the first parameter then passes the original parameters back in.
        /// </summary>
        /// <param name="parameters">Parameters to be passed to the subcomponent to be run</param>
        /// <returns>Return value passed from the subcomponent</returns>
        public override object Start(params object[] parameters)
        {
            // If additional parameters were passed to this method, then they are inserted into a new array
            // directly after the instance's name, and take the rest of the positions of that array
            if (parameters != null && parameters.Length > 0)
            {
                // The array is one slot longer than the input. For example, ("a", 5) on an
                // instance named "Pedometer" becomes ("Pedometer", "a", 5).
                object[] newParameters = new object[parameters.Length + 1];
                newParameters[0] = Name;
                Array.Copy(parameters, 0, newParameters, 1, parameters.Length);
                parameters = newParameters;
            }
            else    // If there are no other parameters, we just put the instance name into the parameters array
            {
                // A null or empty parameter list still produces a one-element array, so the base
                // Start always receives the name as its first parameter.
                parameters = new object[] { Name };
            }

            // Call the base classes Start() method with the new parameters array
            return base.Start(parameters);
        }

#endregion
    }
}
