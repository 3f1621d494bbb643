/*
 * Declares two calls: one brings an object to the front and one hides it.
 */
namespace FeaturesDemoComponents
{
    public interface IHide
    {
        void BringToFront();
        void Hide();
    }
}
