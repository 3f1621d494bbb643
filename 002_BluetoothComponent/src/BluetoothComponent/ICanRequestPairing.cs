/*
 * Views holding a device name raise RequestedPairing, whose bool-returning handlers receive the
 * view itself.
 */
namespace BluetoothComponent
{
    public delegate bool RequestPairing(ICanRequestPairing sender);

    public interface ICanRequestPairing
    {
        string Device { get; set; }
        void Show();
        event RequestPairing RequestedPairing;
    }
}
