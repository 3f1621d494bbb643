using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace AlleTix
{
    /// <summary>
    /// Reads the demo licence state from the local machine registry and caches it for the whole
    /// process.
    /// </summary>
    public class LicensingCheck
    {

        /// <summary>
        /// -1 marks "not yet read"; any negative value forces a registry read on the next call.
        /// </summary>
        private static int? daysRemaining = -1;
        private const string regPath = @"Software\Intermec\Dataserver";
        private const string regValueName = "dordaVanDemo";

        /// <summary>
        /// Gets whether or not the application has been licensed.
        /// </summary>
        public static bool IsLicensed
        {
            get
            {
                // Only a missing demo value counts as licensed; a count of days, even a positive
                // one, does not.
                return !GetDaysRemaining().HasValue;
            }
        }

        /// <summary>
        /// Returns 0 for licensed, positive for days remaining.
        /// </summary>
        public static int DemoLicenseDaysRemaining
        {
            get
            {
                int? temp = GetDaysRemaining();
                // Both licensed and expired map to 0 here, so callers cannot tell them apart from
                // this value alone.
                if (temp.HasValue)
                    return (int)temp;
                return 0;
            }
        }

        /// <summary>
        /// ATTENTION:
        /// Null indicates licensed.
        /// 0 indicates not licensed.
        /// Any positive number indicates demo days remaining.
        /// This check caches the result, making it useful for continual
        /// checks throughout the app. If required, simply set daysRemaining
        /// to -1 to recheck the license.
        /// </summary>
        private static int? GetDaysRemaining()
        {
            // Check for initialization here.
            if (daysRemaining.HasValue && daysRemaining.Value < 0)
            {
                try
                {
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(regPath);
                    if (rk == null)
                    {
                        // A missing key is treated as unlicensed, not as licensed.
                        daysRemaining = 0;
                        return daysRemaining;
                    }
                    List<string> keyNames = new List<string>(rk.GetValueNames());
                    if (keyNames.Contains(regValueName))
                        daysRemaining = (int)rk.GetValue(regValueName);
                    else
                        daysRemaining = null;
                }
                catch
                {
                    // Any registry failure also caches as unlicensed, so it is not retried until
                    // the cache is reset.
                    daysRemaining = 0;
                }
            }
            return daysRemaining;
        }
    }
}
