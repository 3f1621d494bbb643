/*
 * Stand-in for the device's platform.dll (Intermec.Components.PAL): the stand-in device offers
 * every feature that the code asks about.
 */
int SupportsWifi(void) { return 1; }
int SupportsInternalScanner(void) { return 1; }
int SupportsBluetooth(void) { return 1; }
int SupportsImageCapture(void) { return 1; }
int SupportsImageIlluminationCtrl(void) { return 1; }
int SupportsSignatureCapture(void) { return 1; }
int SupportsDORDAVAN(void) { return 1; }
int SupportsAccelerometer(void) { return 1; }
int SupportsGPS(void) { return 1; }
int SupportsCamera(void) { return 1; }
int SupportsCompass(void) { return 1; }
