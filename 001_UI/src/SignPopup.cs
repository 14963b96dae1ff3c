using UI;

/// <summary>
/// The daily sign-in popup ("Sign/SignPopup"); isFromFirstLoading when the start of the game opens it.
/// </summary>
public class SignPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public bool isFromFirstLoading;
    }
}
