/*
 * Defines two separate numeric code sets for barcode types: a detailed identifier list in
 * hexadecimal and a coarser symbology family list. Their numbers do not line up. For example, 0x17
 * (23) is CODE_128 in the first set, but 23 is Datamatrix in the second. Converting between them
 * therefore needs an explicit mapping, not a cast.
 */
namespace FeaturesDemoComponents
{
    /// <summary>
    /// Values run without gaps from 0x0 to 0x4A (74), with NULL as zero, so a default-initialized
    /// field of this type reads as NULL.
    /// </summary>
    public enum BarcodeIdentifierType 
    {
        NULL = 0x0,
        EAN13 = 0x1,
        EAN8 = 0x2,
        UPCA = 0x3,
        UPCE = 0x4,
        /// <summary>
        /// The ADD2 block (0x5–0xC8) and ADD5 block (0x9–0xC) repeat the base order EAN13, EAN8,
        /// UPCA, UPCE from 0x1–0x4. Each variant is therefore the base value plus 4 or plus 8, e.g.
        /// EAN13 1, EAN13_ADD2 5, EAN13_ADD5 9.
        /// </summary>
        EAN13_ADD2 = 0x5,
        EAN8_ADD2 = 0x6,
        UPCA_ADD2 = 0x7,
        UPCE_ADD2 = 0x8,
        EAN13_ADD5 = 0x9,
        EAN8_ADD5 = 0xA,
        UPCA_ADD5 = 0xB,
        UPCE_ADD5 = 0xC,
        CODE_39 = 0xD,
        /// <summary>
        /// RESERVED1 here and RESERVED2 at 0x12 hold places in the numbering, so the members after
        /// them keep their values.
        /// </summary>
        RESERVED1 = 0xE,
        INTERLEAVED_2OF5 = 0xF,
        STANDARD_2OF5 = 0x10,
        MATRIX_2OF5 = 0x11,
        RESERVED2 = 0x12,
        CODABAR = 0x13,
        AMES = 0x14,
        MSI = 0x15,
        PLESSEY = 0x16,
        CODE_128 = 0x17,
        CODE_16K = 0x18,
        CODE_93 = 0x19,
        CODE_11 = 0x1A,
        TELEPEN = 0x1B,
        CODE_49 = 0x1C,
        CODE_39CPI = 0x1D,
        CDBCK_A = 0x1E,
        CDBCK_F = 0x1F,
        CDBCK_256 = 0x20,
        PDF417 = 0x21,
        EAN128 = 0x22,
        ISBT128 = 0x23,
        MICRO_PDF = 0x24,
        RSS_14 = 0x25,
        RSS_LI = 0x26,
        RSS_EX = 0x27,
        DATAMATRIX = 0x28,
        QR = 0x29,
        MAXICODE = 0x2A,
        /// <summary>
        /// CCA members (0x2B–0x32) and CCB members (0x33–0x3A) follow the same eight-name order, so
        /// each CCB value is its CCA value plus 8, e.g. RSS_14_CCA 43 and RSS_14_CCB 51.
        /// </summary>
        RSS_14_CCA = 0x2B,
        RSS_LI_CCA = 0x2C,
        RSS_EX_CCA = 0x2D,
        UCCEAN128_CCA = 0x2E,
        EAN13_CCA = 0x2F,
        EAN8_CCA = 0x30,
        UPCA_CCA = 0x31,
        UPCE_CCA = 0x32,
        RSS_14_CCB = 0x33,
        RSS_LI_CCB = 0x34,
        RSS_EX_CCB = 0x35,
        UCCEAN128_CCB = 0x36,
        EAN13_CCB = 0x37,
        EAN8_CCB = 0x38,
        UPCA_CCB = 0x39,
        UPCE_CCB = 0x3A,
        UCCEAN128_CCC = 0x3B,
        ISBN = 0x3C,
        POSTNET = 0x3D,
        PLANET = 0x3E,
        BPO = 0x3F,
        CANADAPOST = 0x40,
        AUSTRALIANPOST = 0x41,
        JAPANPOST = 0x42,
        DUTCHPOST = 0x43,
        CHINAPOST = 0x44,
        KOREANPOST = 0x45,
        TLC39 = 0x46,
        TRIOPTIC = 0x47,
        ISMN = 0x48,
        ISSN = 0x49,
        AZTEC = 0x4A
    }

    /// <summary>
    /// Numbering starts at 1, so default(Symbology), which is 0, matches no member. Other (19) and
    /// Unknown (29) are distinct members.
    /// </summary>
    public enum Symbology
    {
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
        Unknown = 29
    }


}
