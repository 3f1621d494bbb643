using System.Drawing;
using System.Windows.Forms;

namespace Intermec.Components.UI
{
    /// <summary>
    /// A control that an alpha-aware parent draws into its own Graphics, together with its alpha
    /// children.
    /// </summary>
    public interface IAlphaControl
    {
        void Draw(Graphics graphics, Point offset);

        void DrawAlphaChildern(Graphics graphics);

        bool Visible { get; set; }

        Control Parent { get; set; }
    }
}
