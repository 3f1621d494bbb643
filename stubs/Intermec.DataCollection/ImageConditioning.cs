// Part of the stand-in for the device's data collection library (stubs/Intermec.DataCollection):
// the image conditioning values of the imager (Imager.cs). The parts spell one value in more than
// one way; each other spelling is an alias of the same value.
namespace Intermec.DataCollection.ImageConditioning
{
    public enum TextEnhancementValue
    {
        None = 0,
        Disabled = None,
        Low = 1,
        EdgeEnhanceLow = Low,
        Medium = 2,
        EdgeEnhanceMedium = Medium,
        High = 3,
        EdgeEnhanceHigh = High,
        Normal = Medium,
    }

    public enum ImageLightingCorrectionValue
    {
        None = 0,
        NONE = None,
        Disabled = None,
        On = 1,
        AUTO = On,
        Enabled = On,
        Enable = On,
        Disable = None,
        Auto = On,
    }

    /// <summary>
    /// Keeps one pixel of each N in both directions (None: every pixel).
    /// </summary>
    public enum SubsamplingValue
    {
        None = 0,
        NONE = None,
        ALL_PIXELS = None,
        OneOfTwo = 1,
        S1to2 = OneOfTwo,
        SKIP_EVERY_OTHER = OneOfTwo,
        OneOfThree = 2,
        S1to3 = OneOfThree,
        SKIP_TWO_OF_THREE = OneOfThree,
        OneOfFour = 3,
        S1to4 = OneOfFour,
        SKIP_THREE_OF_FOUR = OneOfFour,
        OneOfFive = 4,
        S1to5 = OneOfFive,
        SKIP_FOUR_OF_FIVE = OneOfFive,
        OneOfSix = 5,
        S1to6 = OneOfSix,
        SKIP_FIVE_OF_SIX = OneOfSix,
        OneOfSeven = 6,
        S1to7 = OneOfSeven,
        SKIP_SIX_OF_SEVEN = OneOfSeven,
        OneOfEight = 7,
        S1to8 = OneOfEight,
        SKIP_SEVEN_OF_EIGHT = OneOfEight,
    }

    /// <summary>
    /// Clockwise rotation.
    /// </summary>
    public enum ImageRotationValue
    {
        None = 0,
        NONE = None,
        NO_ROTATION = None,
        Rotate90 = 1,
        CW_90 = Rotate90,
        ROTATION_90_DEGREES = Rotate90,
        Rotate180 = 2,
        RT_180 = Rotate180,
        ROTATION_180_DEGREES = Rotate180,
        Rotate270 = 3,
        CCW_90 = Rotate270,
        ROTATION_270_DEGREES = Rotate270,
        RotateNone = None,
    }

    public enum OutputCompressionValue
    {
        BMP = 0,
        BITMAP = BMP,
        Bitmap = BMP,
        Format_BMP = BMP,
        JPEG = 1,
        JPG = JPEG,
        Format_JPEG = JPEG,
        Output_Compression_JPEG = JPEG,
        TIFF = 2,
        Format_TIFF_G4 = TIFF,
    }

    public enum ColorModeValue
    {
        Gray = 0,
        // The document imager's modes (004), in the order of 004's ColorModeEx.
        Colormode_Monochrome_Normal = 1,
        MONO = Colormode_Monochrome_Normal,
        Colormode_Monochrome_Enhanced_TIFF_Quality = 2,
        MONO_TIFF = Colormode_Monochrome_Enhanced_TIFF_Quality,
        Colormode_Grayscale = 3,
        ColorOrGrayscale = Colormode_Grayscale,
        Color_Color = 4,
    }

    public enum ColorConversionValue
    {
        Color_Conversion_Color = 0,
        Color_Conversion_Grayscale = 1,
    }

    public enum ColorModeBrightnessThresholdValue
    {
        Dynamic = 0,
        VeryDark,
        Dark,
        Normal,
        Bright,
        VeryBright,
    }

    public enum ContrastEnhancementValue
    {
        High = 0,
        None = 1,
        Dynamic = 2,
        BlackTextOnWhite = 3,
        WhiteTextOnBlack = 4,
        contrastEnhancement = 5,
    }
}
