/*
 * Loads an image resource as an AlphaImage, taking a low-resolution variant on screens that are
 * not high resolution: for name "Foo", "Foo_LowRes" is used if it exists as a byte array,
 * otherwise "Foo".
 */
using FeaturesDemoComponents;

namespace SensorComponent
{
    public class ResourceAssistant
    {
        static public Intermec.Components.UI.AlphaImage GetAlphaImage(string name)
        {
            return GetAlphaImage(name, "_LowRes");
        }

        static public Intermec.Components.UI.AlphaImage GetAlphaImage(string name, string lowResSuffix)
        {
            if (Intermec.Components.UI.Info.HighResScreen)
                return new Intermec.Components.UI.AlphaImage((byte[])ResourceHelper.GetResourceObject(name));
            else
            {
                object o = ResourceHelper.GetResourceObject(name + lowResSuffix);
                // The is test also fails on null, so a missing variant falls back to the base
                // name.
                if ((o != null) && (o is byte[]))
                    return new Intermec.Components.UI.AlphaImage((byte[])o);
                else
                    return new Intermec.Components.UI.AlphaImage((byte[])ResourceHelper.GetResourceObject(name));
            }
        }
    }
}
