using System.Collections;
using UnityEngine;

/// <summary>
/// The reward block of a Merlin tower defence report: the mail's attachment items.
/// </summary>
public class MerlinTowerWarReportItem : MonoBehaviour
{
    public MailItemShow_Temp items;

    /// <summary>mail: the mail record (its "data" holds item_show).</summary>
    public void SetData(Hashtable mail)
    {
        items.SetData(mail);
    }
}
