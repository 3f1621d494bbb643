/*
 * Freezes a DocumentCapture object for still viewing. Turning On saves its focus method and
 * trigger state, then disables the trigger and locks focus. Turning Off restores both saved
 * values. The constructor rejects a null object.
 */
using System;
using Intermec.DataCollection;


namespace AlleTix
{
    public class SnapshotMode
    {
        private bool on;
        private DocumentCapture.FocusMethodType previousFocusMode = DocumentCapture.FocusMethodType.AutoFocus;
        private DocumentCapture docCap;
        private bool previousAllowCapture = true;

        public SnapshotMode(DocumentCapture documentImagingObject)
        {
            if (documentImagingObject != null)
                docCap = documentImagingObject;
            else
                throw new NullReferenceException();
        }

        public bool On
        {
            set
            {
                // Only a change of state acts. Setting On twice does not save the locked values
                // over the originals.
                if (value && !on)
                {
                    previousFocusMode = docCap.FocusMethod;
                    previousAllowCapture = docCap.GetTriggerEnable();
                    docCap.SetTriggerEnable(false);
                    docCap.FocusMethod = DocumentCapture.FocusMethodType.Locked;
                }
                else if (!value && on)
                {
                    docCap.FocusMethod = previousFocusMode;
                    docCap.SetTriggerEnable(previousAllowCapture);
                }
                on = value;
            }
            get { return on; }
        }
    }
}
