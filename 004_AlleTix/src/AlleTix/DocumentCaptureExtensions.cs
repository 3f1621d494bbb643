using System;
using Intermec.DataCollection;
using ImageConditioning = Intermec.DataCollection.ImageConditioning;
using AlleTix.Settings;
using AlleTix;
using Intermec.Components;

namespace AlleTix {
    /// <summary>
    /// Extension helpers for DocumentCapture. Location and snapshot calls turn themselves off after
    /// their first exception, while the trigger enable calls let exceptions through.
    /// </summary>
    public static class DocumentCaptureExtensions {
        #region Fields

        private const byte convertToGrayscaleID = (byte) 10;
        /// <summary>
        /// These flags are shared by every DocumentCapture instance. They start true and are only
        /// ever set to false, so one exception on any device turns the feature off for the rest of
        /// the process.
        /// </summary>
        private  static bool supportsEnableLocation = true;
        private  static bool supportsSnapshot = true;

        private static DocumentCapture.FlashMethodType flashOnType = DocumentCapture.FlashMethodType.One_Time_Flash;
        #endregion Fields

        #region RecordLocation

        /// <summary>
        /// Determines whether the hardware supports EnableLocation callup or not
        /// </summary>
        /// <param name="me">the capture object which we want support information about</param>
        /// <returns>true or false</returns>
        public static bool SupportsRecordLocation(this DocumentCapture me) {
            // This does not query the hardware. It stays true until a get or set call has thrown.
            return supportsEnableLocation;
        }

        /// <summary>
        /// Determines whether the hardware supports snapshot or not
        /// </summary>
        /// <param name="me">the capture object which we want support information about</param>
        /// <returns>true or false</returns>
        public static bool SupportsSnapshot(this DocumentCapture me) {
            return supportsSnapshot;
        }

        /// <summary>
        /// Returns the EnableLocation property if it is supported
        /// </summary>
        /// <param name="me">the capture object we want to retrieve the EnableLocation property from</param>
        /// <returns>the value of EnableLocation if SupportsRecordLocation is true, else false</returns>
        public static bool GetEnableLocation(this DocumentCapture me) {
            bool status = false;
            if (supportsEnableLocation) {
                try {
                    status = me.EnableLocation;
                } catch {
                    // treat an exception here as though the device doesn't support it
                    supportsEnableLocation = false;
                }
            }
            // False means either that location is off or that it is unsupported; check
            // SupportsRecordLocation to tell them apart.
            return status;
        }

        /// <summary>
        /// Sets the property EnableLocation if it is supported
        /// </summary>
        /// <param name="me">the capture object we want to set the EnableLocation property on</param>
        /// <param name="value">the on/off value</param>
        public static void SetEnableLocation(this DocumentCapture me, bool value) {
            if (supportsEnableLocation) {
                try {
                    me.EnableLocation = value;
                } catch {
                    // treat an exception here as though the device doesn't support it
                    supportsEnableLocation = false;
                }
            }
        }
        #endregion RecordLocation

        #region Snapshot

        /// <summary>
        /// Returns the SnapshotFileNameTemplate property if it is supported
        /// </summary>
        /// <param name="me">the capture object we want to retrieve the SnapshotFileNameTemplate property from</param>
        /// <returns>the value of SnapshotFileNameTemplate if SupportsSnapshot is true, else empty string</returns>
        public static string GetSnapshotFileNameTemplate(this DocumentCapture me) {
            string path = string.Empty;
            if (supportsSnapshot) {
                try {
                    path = me.SnapShotFileNameTemplate;
                } catch {
                    // treat an exception here as though the device doesn't support it
                    supportsSnapshot = false;
                }
            }
            // Empty when snapshots are unsupported or the read just failed.
            return path;
        }

        /// <summary>
        /// Sets the property SnapshotFileNameTemplate if it is supported
        /// </summary>
        /// <param name="me">the capture object we want to set the SnapshotFileNameTemplate property on</param>
        /// <param name="path">the path to the file</param>
        public static void SetSnapshotFileNameTemplate(this DocumentCapture me, string path) {
            if (supportsSnapshot) {
                try {
                    me.SnapShotFileNameTemplate = path;
                } catch {
                    // treat an exception here as though the device doesn't support it
                    supportsSnapshot = false;
                }
            }
        }

        /// <summary>
        /// Does a snapshot if it is supported
        /// </summary>
        /// <param name="me">the capture object which we will do the snapshot on</param>
        /// <returns>whether it was supported or not</returns>
        public static bool Snapshot(this DocumentCapture me) {
            bool status = false;
            if (supportsSnapshot) {
                try {
                    me.SnapShot();
                    status = true;
                } catch {
                    // treat an exception here as though the device doesn't support it
                    supportsSnapshot = false;
                }
            }
            // True only when SnapShot returned without throwing.
            return status;
        }
        #endregion

        #region TryFunctions

        /// <summary>
        /// Call GetButtonAction in document capture, we ignore errors since that indicates only that it wasn't supported, or a regression in the api
        /// </summary>
        /// <param name="me">the capture object which we want to retrieve the action type from</param>
        /// <param name="inputButtonID">the button to get action type from</param>
        /// <param name="returnButtonActionType">the read action type</param>
        public static void TryGetButtonAction(this DocumentCapture me, DocumentCapture.ButtonID inputButtonID, ref DocumentCapture.ButtonActionType returnButtonActionType) {
            try {
                // On failure the ref value is left as the caller passed it, so the caller's
                // initial value acts as the fallback. Only DocumentCaptureException is caught.
                me.GetButtonAction(inputButtonID, ref returnButtonActionType);
            } catch(DocumentCaptureException) {
                // ignore since we'll tell the interface that it doesn't support decode on button
            }
        }

        /// <summary>
        /// Call SetButtonAction in document capture, we ignore errors since that indicates only that it wasn't supported, or a regression in the api
        /// </summary>
        /// <param name="me">the capture object to set the action type for</param>
        /// <param name="inputButtonID">the button to set action type for</param>
        /// <param name="inputButtonActionType">the action type to set</param>
        public static void TrySetButtonAction(this DocumentCapture me, DocumentCapture.ButtonID inputButtonID, DocumentCapture.ButtonActionType inputButtonActionType) {
            try {
                me.SetButtonAction(inputButtonID, inputButtonActionType);
            } catch (DocumentCaptureException ex) {
                // Only failures on button E are logged; the others are dropped silently.
                if (inputButtonID == DocumentCapture.ButtonID.E) {
                    DebugLog.Write(DebugLog.LOGLEVEL.WARNING, string.Format("Failed setting {0} -> {1}\r\n" + ex.hResult.ToString() + " " + ex.ToString(),inputButtonID.ToString(),inputButtonActionType.ToString())); ;
                }
               // ignore since we'll tell the interface that it doesn't support decode on button
            }
        }
        #endregion

        #region Trigger

        /// <summary>
        /// Reads the value of the TriggerEnable property
        /// </summary>
        /// <param name="me">the DocumentCapture instance to read the property from</param>
        /// <returns>the property value</returns>
        public static bool GetTriggerEnable(this DocumentCapture me) {
            // Any value other than Trigger_Enabled reads as false. Unlike the location helpers,
            // exceptions here reach the caller.
            return (me.TriggerEnable == DocumentCapture.TriggerEnableValue.Trigger_Enabled);
        }

        /// <summary>
        /// Sets the property value of the TriggerEnable property
        /// </summary>
        /// <param name="me">the DocumentCapture instance to write to</param>
        /// <param name="value">the value to set</param>
        public static void SetTriggerEnable(this DocumentCapture me, bool value) {
            me.TriggerEnable = value ? DocumentCapture.TriggerEnableValue.Trigger_Enabled : DocumentCapture.TriggerEnableValue.Trigger_Disabled;
        }

        public static DocumentCapture.TriggerPredefinedModeValue GetTriggerPredefinedMode(this DocumentCapture me) {
            // This default is returned when the read throws.
            DocumentCapture.TriggerPredefinedModeValue value = DocumentCapture.TriggerPredefinedModeValue.Do_Not_Use_Predefined_Mode;
            try {
                value = me.TriggerPredefinedMode;
            } catch { }
            return value;
        }

        public static void SetTriggerPredefindedMode(this DocumentCapture me, DocumentCapture.TriggerPredefinedModeValue mode) {
            try {
                me.TriggerPredefinedMode = mode;
            } catch { }
        }

        /// <summary>
        /// In FW28 it seems some button setups kills the viewfinder, this restores the viewfinder, particulary useful in a phone replacement config
        /// </summary>
        /// <param name="me">the DocumentCapture instance to operate on</param>
        public static void HideViewFinder(this DocumentCapture me) {
            int lengthToSend = 3;
            byte[] pcCommand = new byte[lengthToSend];
            pcCommand[0] = 0x50;
            pcCommand[1] = 0x43;
            pcCommand[2] = 0x00;            
            me.WriteStatusCommand(pcCommand, lengthToSend);

            // The same buffer is reused, so the first command must be sent before these bytes
            // overwrite it. lengthToSend must stay equal to the array length.
            pcCommand[0] = 0x50;
            pcCommand[1] = 0x48;
            pcCommand[2] = 0x00;
            me.WriteStatusCommand(pcCommand, lengthToSend);

            try {
                // Reads the property directly rather than through GetTriggerPredefinedMode, so a
                // failed read skips the toggle instead of writing from the default value.
                DocumentCapture.TriggerPredefinedModeValue mode = me.TriggerPredefinedMode;
                int modeInt = (int)mode;
                // Writes a different mode and then the original one, so the property ends where it
                // began. A mode of 0 writes 1 then 0, and a mode of 3 writes 0 then 3. Write
                // failures are swallowed by the setter.
                SetTriggerPredefindedMode(me, (DocumentCapture.TriggerPredefinedModeValue)((modeInt + 1) % 2));
                SetTriggerPredefindedMode(me, (DocumentCapture.TriggerPredefinedModeValue)(modeInt));
            } catch (Exception ex) {
                DebugLog.Write(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Document and snapshot conversion are always set together.
        /// </summary>
        public static void SetConvertToGrayscale(this DocumentCapture me, bool value) {
            if (value) {
                me.DocumentColorConversion = ImageConditioning.ColorConversionValue.Color_Conversion_Grayscale;
                me.SnapShotColorConversion = ImageConditioning.ColorConversionValue.Color_Conversion_Grayscale;
            } else {
                me.DocumentColorConversion = ImageConditioning.ColorConversionValue.Color_Conversion_Color;
                me.SnapShotColorConversion = ImageConditioning.ColorConversionValue.Color_Conversion_Color;
            }
        }

        public static bool GetConvertToGrayscale(this DocumentCapture me) {
            // Only the document conversion is read, on the assumption that SetConvertToGrayscale
            // keeps both in step.
            return me.DocumentColorConversion == ImageConditioning.ColorConversionValue.Color_Conversion_Grayscale;
        }

        #region ColorConversion
        public static ColorModeEx GetColorModeEx(this DocumentCapture me) {
            try {
                if (DocumentCaptureSettings.SupportsColorImages) {
                    // Color is reported only when there is no grayscale conversion, the mode is
                    // Color_Color and the output is JPEG. Otherwise the raw mode is cast, which
                    // keeps its numeric value, so ColorModeEx members must line up with
                    // ColorModeValue.
                    if (!GetConvertToGrayscale(me) && me.ColorMode == ImageConditioning.ColorModeValue.Color_Color && me.OutputCompression == ImageConditioning.OutputCompressionValue.Output_Compression_JPEG) {
                        return ColorModeEx.Color;
                    } else {
                        return (ColorModeEx)me.ColorMode;
                    }
                } else {
                    // Without colour support, a Color_Color mode is reported as Grayscale.
                    if (me.ColorMode == ImageConditioning.ColorModeValue.Color_Color) {
                        return ColorModeEx.Grayscale;
                    } else {
                        return (ColorModeEx)me.ColorMode;
                    }
                }
            } catch {
                // Any failure is reported as Grayscale.
                return ColorModeEx.Grayscale;
            }
        }

        public static void SetColorModeEx(this DocumentCapture me, ColorModeEx mode) {
            try {
                if (DocumentCaptureSettings.SupportsColorImages) {
                    // Grayscale is stored as Color_Color plus grayscale conversion. Color without
                    // JPEG falls through to the cast in the last branch.
                    if (mode == ColorModeEx.Color && me.OutputCompression == ImageConditioning.OutputCompressionValue.Output_Compression_JPEG) {
                        me.SetConvertToGrayscale(false);
                        me.ColorMode = ImageConditioning.ColorModeValue.Color_Color;
                    } else if (mode == ColorModeEx.Grayscale) {
                        // SetConvertToGrayscale also changes the snapshot conversion, so this
                        // affects snapshots too.
                        me.SetConvertToGrayscale(true);
                        me.ColorMode = ImageConditioning.ColorModeValue.Color_Color;
                    } else {
                        me.ColorMode = (ImageConditioning.ColorModeValue)mode;
                    }
                } else {
                    if (mode == ColorModeEx.Grayscale) {
                        // Without colour support, Grayscale maps to Color_Color, which
                        // GetColorModeEx reads back as Grayscale.
                        me.ColorMode = ImageConditioning.ColorModeValue.Color_Color;
                    } else {
                        me.ColorMode = (ImageConditioning.ColorModeValue) mode;
                    }
                }                        
            } catch { }
        }

        public static void SetSnapshotColorModeEx(this DocumentCapture me, ColorModeEx mode) {
            try {
                if (DocumentCaptureSettings.SupportsColorImages) {
                    if (mode == ColorModeEx.Color && me.OutputCompression == ImageConditioning.OutputCompressionValue.Output_Compression_JPEG) {
                        // This also changes the document conversion, because SetConvertToGrayscale
                        // sets both.
                        me.SetConvertToGrayscale(false);
                        me.SnapShotColorMode = ImageConditioning.ColorModeValue.Color_Color;
                    } else if (mode == ColorModeEx.Grayscale) {
                        me.SetConvertToGrayscale(true);
                        me.SnapShotColorMode = ImageConditioning.ColorModeValue.Color_Color;
                    } else {
                        me.SnapShotColorMode = (ImageConditioning.ColorModeValue)mode;
                    }
                } else {
                    if (mode == ColorModeEx.Grayscale) {
                        me.SnapShotColorMode = ImageConditioning.ColorModeValue.Color_Color;
                    } else {
                        me.SnapShotColorMode = (ImageConditioning.ColorModeValue)mode;
                    }
                }
            } catch { }
        }
        #endregion
    }
}
