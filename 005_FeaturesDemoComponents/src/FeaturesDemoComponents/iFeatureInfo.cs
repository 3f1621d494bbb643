/*
 * Contract for a listable feature: its name, icon, image, handler and start.
 */
using System;
using System.Drawing;

namespace FeaturesDemoComponents
{
    public interface IFeatureInfo
    {
        string Name{get;}
        EventHandler EventHandler{get;}
        Icon GetIcon();
        Image GetImage();
        void Start();
    }
}
