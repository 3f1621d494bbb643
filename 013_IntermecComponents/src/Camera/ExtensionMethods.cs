/*
 * Extends camera filename properties with a method that trims a path, makes sure that directory
 * exists, and assigns it.
 */
using System;
using System.IO;
using Intermec.Components.Shared;

namespace Intermec.Components.Camera {
    internal static class ExtensionMethods {
        public static bool TrySetAndCreateDirectory(this Intermec.Multimedia.Camera.FilenameProperties me, string path) {
            try {
                path = path.Trim();
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                // This runs only after the directory check and creation succeed, so a failed
                // create leaves the previous directory unchanged.
                me.Directory = path;
                return true;
            } catch (Exception e) {
                DebugLog.Write(DebugLog.LOGLEVEL.LOGERROR, e.ToString());
                return false;
            }
        }
    }
}
