/*
 * Extension methods for the location service's LocationData: IsValid returns true only when
 * altitude, latitude, longitude, accuracy type and provider type can all be read without throwing.
 */
namespace LocationServicesComponent
{
    public static class Extensions
    {
        public static bool IsValid(this Intermec.LocationService.Consumer.LocationData me)
        {
            var result = false;
            try
            {
                var altitude = me.Altitude;
                var latitude = me.Latitude;
                var longitude = me.Longitude;
                var accuracyType = me.AccuracyType;
                var providerType = me.ProviderType;
                result = true;
            }
            catch
            {
                // Any getter that throws lands here, so the reading is reported invalid instead of
                // the exception reaching the caller.
                result = false;
            }
            return result;
        }

        public static void Set(this Intermec.LocationService.Consumer.LocationData me, float altitude,
            double latitude, double longitude, Intermec.LocationService.Consumer.LocationData.AccuracyTypeValues accuracy,
            Intermec.LocationService.Consumer.LocationData.ProviderTypeValues provider)
        {
        }
    }
}
