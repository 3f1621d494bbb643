namespace Intermec.DataCollection
{
    public class DocumentCapture
    {
        public enum ButtonActionType : int
        {
            /// <summary>
            /// The value ScanButtonAction returns when the setting is empty or unavailable.
            /// </summary>
            Scan = 0,
        }; 
    }
}
