namespace Intermec.Components
{
    /// <summary>
    /// Device kinds that callers compare with the int HardwareInfo.DeviceType; the values are
    /// those of HardwareInfo.HandheldDeviceType, and the kinds it has no member for get values of
    /// their own.
    /// </summary>
    public static class DeviceType
    {
        public const int UnknownIntermecDevice = (int)HardwareInfo.HandheldDeviceType.UnknownIntermecDevice;
        public const int Unknown = (int)HardwareInfo.HandheldDeviceType.Unknown;
        public const int CV60 = (int)HardwareInfo.HandheldDeviceType.IntermecCV60_CE;
        public const int Stinger_PDA_Phone = (int)HardwareInfo.HandheldDeviceType.IntermecCN50;
        public const int Rugged_Mobile_Computer = (int)HardwareInfo.HandheldDeviceType.Intermec70Series;
        public const int EF500_Media_Phone = (int)HardwareInfo.HandheldDeviceType.IntermecCS40;
        public const int Vehicle_Mounted_Computer = (int)HardwareInfo.HandheldDeviceType.IntermecCV41;
        public const int Wearable_VR = -2;
        public const int Vista = -3;
    }
}
