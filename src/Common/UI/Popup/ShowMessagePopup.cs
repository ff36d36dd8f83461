namespace Common.UI.Popup
{
    /// <summary>
    /// Shows a message in the message popup.
    /// </summary>
    public class ShowMessagePopup
    {
        public string Message;

        public ShowMessagePopup(string message)
        {
            Message = message;
        }
    }
}
