/*
 * Contract for exposing an object's fields as a string-keyed dictionary of values.
 */
using System.Collections.Generic;

namespace MagStripeComponent
{
    public interface IHasFields
    {
        Dictionary<string, object> GetFields();
    }
}
