/*
 * Declares a feature's name, event handler, icon, image and a method to start it.
 */
using System;
using System.Drawing;

namespace FeaturesDemoComponents
{
    public interface IFeatureInfo
    {
        string Name { get; }
        EventHandler EventHandler { get; }
        Icon GetIcon();
        Image GetImage();
        void Start();
    }
}
