using System.Collections.Generic;
using System.Drawing;

namespace Intermec.Components.UI
{
    /// <summary>
    /// A control that shows several images, added as images or as image files.
    /// </summary>
    public interface IMultiImageDisplay
    {
        Image[] Images { get; }

        int Count { get; }

        void AddImage(Image img);

        void AddImage(string path);

        void AddImages(IEnumerable<Image> images);

        void RemoveImage(Image img);

        void RemoveImage(string path);

        void RemoveImages(IEnumerable<Image> images);

        void Clear();

        void Focus(Image img);

        void Focus(int index);
    }
}
