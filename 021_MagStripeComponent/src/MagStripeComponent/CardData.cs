/*
 * Declares the DataFormat kinds and IHasFields, through which Controller.Start returns a read
 * card's fields as a dictionary.
 */
using System;
using System.Collections.Generic;
using Intermec.DataCollection;
using Intermec.Components;

namespace MagStripeComponent
{
    enum DataFormat
    {
        CreditCard,
        DriversLicense,
        Unknown
    }

    public interface IHasFields
    {
        Dictionary<string, Object> GetFields();
    }
}
