using System;

/// <summary>
/// The count of the alliance treasury's unopened chests, set from the login reply.
/// </summary>
public class AllianceTreasuryCountManager
{
    private static AllianceTreasuryCountManager _instance;

    public static AllianceTreasuryCountManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AllianceTreasuryCountManager();
            }
            return _instance;
        }
    }

    public event Action<int> OnTreasuryCountChanged;

    public int UnOpenedChestCount { get; private set; }

    public void SetUnopendChestCount(int count)
    {
        UnOpenedChestCount = count;
        if (OnTreasuryCountChanged != null)
        {
            OnTreasuryCountChanged(count);
        }
    }
}
