/*
 * Delegate type taking no arguments and returning an object value.
 */
namespace Intermec.Components
{
    public delegate object Get();
}
