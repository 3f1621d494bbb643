using Intermec.Components;

namespace SensorComponent
{
    /// <summary>
    /// <para>This is the Controller for the Accelerometer Component. This Controller exposes what the
    /// Accelerometer Component does, which includes the following:</para>
    /// - QuickScan
    /// <para>Note: This component requires an Accelerometer to be present on the device it runs on.  If it is not present, this component
    /// will do nothing.</para>
    /// </summary>
    public class QuickScanController : SubController
    {
#region Properties

        /// <summary>
        /// Gets the unique name for this Controller;.
        /// </summary>
        /// <remarks>
        /// Do not override this property unless you are implementing a abstract class that will be inherited by several sub-components.
        /// </remarks>
        public override string Name
        {
            get
            {
                // This name is prepended to every Start call by SubController, so changing it
                // changes the first parameter the subcomponent receives.
                return "Quick Scan";
            }
        }

        /// <summary>
        /// Gets whether the Controller is available on this device.
        /// </summary>
        public override bool Supported
        {
            get
            {
                // Both conditions must hold: IDL_Model must report the sensor as available and the
                // device must have a barcode scanner.
                return IDL_Model.Available && HardwareInfo.SupportsBarcodeScanning;
            }
        }

#endregion
    }
}
