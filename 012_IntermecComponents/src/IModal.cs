namespace Intermec.Components
{
    using System.Windows.Forms;

    /// <summary>
    /// Forces certain components to be an IModal component
    /// </summary>
    public interface IModal
    {
        /// <summary>
        /// Forces the component to be started in a Modal way
        /// </summary>
        /// <returns>DialogResult</returns>
        DialogResult ShowDialog();
    }
}
