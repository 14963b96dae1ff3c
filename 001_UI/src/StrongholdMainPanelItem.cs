using UnityEngine;

/// <summary>A panel of the stronghold's details page: three lines of text.</summary>
public class StrongholdMainPanelItem : MonoBehaviour
{
    public UILabel mLine1;
    public UILabel mLine2;
    public UILabel mLine3;

    public void SetDetails(string line1, string line2, string line3)
    {
        mLine1.text = line1;
        mLine2.text = line2;
        mLine3.text = line3;
    }
}
