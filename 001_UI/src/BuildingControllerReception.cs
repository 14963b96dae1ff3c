/// <summary>
/// The reception of the city view, where Merlin's gift (DailyTaskManager.merlinGiftData) is collected.
/// </summary>
public class BuildingControllerReception : BuildingControllerNew
{
    public void OpenCollectionPopup()
    {
        UI.UIManager.inst.OpenPopup("Reception/ReceptionCollectionPopup", null);
    }
}
