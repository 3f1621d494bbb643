/*
 * Delegate type that accepts one object value and returns nothing.
 */
namespace Intermec.Components
{
    public delegate void Set(object value);
}
