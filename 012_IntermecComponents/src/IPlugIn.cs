/*
 * Plug-in contract: one method takes a configuration object, another displays.
 */
namespace Intermec.Components
{
    public interface IPlugIn
    {
        void Configure(object configuration);

        void Display();
    }
}
