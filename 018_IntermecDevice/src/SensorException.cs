/*
 * Carries error messages from sensor setup and polled reads.
 */
using System;

namespace Intermec.Device {
    public class SensorException : Exception {
        public SensorException(string Message) : base(Message) { }
    }
}
