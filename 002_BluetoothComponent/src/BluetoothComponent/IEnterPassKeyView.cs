/*
 * Modal view contract exposing the passkey the user types.
 */
using System.Windows.Forms;
using Intermec.Components;

namespace BluetoothComponent
{
    public interface IEnterPassKeyView : IModal
    {
        string Passkey { get; set; }
    }
}
