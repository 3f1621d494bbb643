/*
 * Contract for an object that can be hidden and later brought forward.
 */
namespace FeaturesDemoComponents
{
    public interface IHide
    {
        void BringToFront();
        void Hide();
    }
}
