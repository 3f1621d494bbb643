/*
 * Two enums that name barcode types by fixed integer codes; every member has an explicit value, so
 * conversions to and from numbers depend on these exact numbers rather than on declaration order.
 */
namespace FeaturesDemoComponents
{
    /// <summary>
    /// Numbers run without gaps from 0 to 74.
    /// </summary>
    public enum BarcodeIdentifierType
    {
        /// <summary>
        /// Zero is the enum's default value, so an unset field reads as NULL.
        /// </summary>
        NULL = 0,
        /// <summary>
        /// Codes 1 to 12 repeat the same four EAN and UPC names three times: plain, with ADD2, then
        /// with ADD5.
        /// </summary>
        EAN13 = 1,
        EAN8 = 2,
        UPCA = 3,
        UPCE = 4,
        EAN13_ADD2 = 5,
        EAN8_ADD2 = 6,
        UPCA_ADD2 = 7,
        UPCE_ADD2 = 8,
        EAN13_ADD5 = 9,
        EAN8_ADD5 = 10,
        UPCA_ADD5 = 11,
        UPCE_ADD5 = 12,
        CODE_39 = 13,
        /// <summary>
        /// RESERVED1 and RESERVED2 fill codes 14 and 18 so that the neighbouring members keep their
        /// numbers.
        /// </summary>
        RESERVED1 = 14,
        INTERLEAVED_2OF5 = 15,
        STANDARD_2OF5 = 16,
        MATRIX_2OF5 = 17,
        RESERVED2 = 18,
        CODABAR = 19,
        AMES = 20,
        MSI = 21,
        PLESSEY = 22,
        CODE_128 = 23,
        CODE_16K = 24,
        CODE_93 = 25,
        CODE_11 = 26,
        TELEPEN = 27,
        CODE_49 = 28,
        CODE_39CPI = 29,
        CDBCK_A = 30,
        CDBCK_F = 31,
        CDBCK_256 = 32,
        PDF417 = 33,
        EAN128 = 34,
        ISBT128 = 35,
        MICRO_PDF = 36,
        RSS_14 = 37,
        RSS_LI = 38,
        RSS_EX = 39,
        DATAMATRIX = 40,
        QR = 41,
        MAXICODE = 42,
        RSS_14_CCA = 43,
        RSS_LI_CCA = 44,
        RSS_EX_CCA = 45,
        UCCEAN128_CCA = 46,
        EAN13_CCA = 47,
        EAN8_CCA = 48,
        UPCA_CCA = 49,
        UPCE_CCA = 50,
        RSS_14_CCB = 51,
        RSS_LI_CCB = 52,
        RSS_EX_CCB = 53,
        UCCEAN128_CCB = 54,
        EAN13_CCB = 55,
        EAN8_CCB = 56,
        UPCA_CCB = 57,
        UPCE_CCB = 58,
        UCCEAN128_CCC = 59,
        ISBN = 60,
        POSTNET = 61,
        PLANET = 62,
        BPO = 63,
        CANADAPOST = 64,
        AUSTRALIANPOST = 65,
        JAPANPOST = 66,
        DUTCHPOST = 67,
        CHINAPOST = 68,
        KOREANPOST = 69,
        TLC39 = 70,
        TRIOPTIC = 71,
        ISMN = 72,
        ISSN = 73,
        AZTEC = 74
    }
    public enum Symbology
    {
        /// <summary>
        /// Numbering starts at 1, so default(Symbology) is 0 and matches no named member.
        /// </summary>
        Code39 = 1,
        Code93 = 2,
        Code49 = 3,
        Interleaved2Of5 = 4,
        Codabar = 5,
        UPC = 6,
        Code128 = 7,
        Code16K = 8,
        Plessey = 9,
        Code11 = 10,
        MSI = 11,
        PDF417 = 12,
        Standard2Of5 = 13,
        Telepen = 14,
        Matrix2Of5 = 15,
        Codablock = 16,
        AnkerCode = 17,
        Maxicode = 18,
        Other = 19,
        SystemEX = 20,
        NonBarcode = 21,
        Duplicate = 22,
        Datamatrix = 23,
        QRCode = 24,
        RSS = 25,
        Aztec = 26,
        UCC = 27,
        Postal = 28,
        /// <summary>
        /// Unknown holds the highest value, 29.
        /// </summary>
        Unknown = 29
    }
}
