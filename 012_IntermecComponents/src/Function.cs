/*
 * Delegate type mapping one object input to an object result.
 */
namespace Intermec.Components
{
    public delegate object Function(object input);
}
