/*
 * Lists the text layouts a coordinate can be shown in; GPSSystem stores one of these as its
 * display format.
 */
using Microsoft.WindowsMobile.Samples.Location;
using Intermec.Components;

namespace FeaturesDemoComponents
{
    public enum GpsStringFormat
    {
        Degrees,
        DegreesMinutes,
        DegreesMinutesSeconds,
        SignedDegrees,
        SignedDegreesMinutes,
        SignedDegreesMinutesSeconds,
        NMEA
    };
}
