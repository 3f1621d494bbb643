/*
 * An internal enum of card data formats, with Unknown as the third case.
 */
namespace MagStripeComponent
{
    enum DataFormat
    {
        CreditCard,
        DriversLicense,
        Unknown
    }
}
