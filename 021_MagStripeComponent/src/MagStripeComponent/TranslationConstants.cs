/*
 * Shared markers: the track tags inserted into replies, plus the format letter and separators the
 * parsers split on.
 */
namespace MagStripeComponent
{
    class TranslationConstants
    {
        internal const string track1Identifier = "/1/";
        internal const string track2Identifier = "/2/";
        internal const string track3Identifier = "/3/";
        internal const char formatBIdentifer = 'B';
        internal const char fieldSeparator = '^';
        internal const char track2_FieldSeparator = '=';
    }
}
