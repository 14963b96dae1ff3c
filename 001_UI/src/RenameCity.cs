using System.Collections;
using UnityEngine;

/// <summary>
/// The rename box of the stronghold's details: shows the city's name; Confirm asks the server
/// ("City:rename") and, once it agrees, tells GameEngine's OnCityRenamed and closes.
/// </summary>
public class RenameCity : MonoBehaviour
{
    public UIInput mNameInput;

    public void SetDetails()
    {
        mNameInput.value = CityManager.inst.GetName();
    }

    public void OnConfirmBtnPressed()
    {
        string newName = mNameInput.value == null ? string.Empty : mNameInput.value.Trim();
        if (newName.Length == 0 || newName == CityManager.inst.GetName())
            return;
        Hashtable postData = new Hashtable();
        postData["name"] = newName;
        MessageHub.inst.GetPortByAction("City:rename").SendRequest(postData, (ret, data) =>
        {
            if (!ret)
                return;
            GameEngine.Instance.events.CityRenamed(newName);
            gameObject.SetActive(false);
        }, true);
    }

    public void OnCancelBtnPressed()
    {
        gameObject.SetActive(false);
    }
}
