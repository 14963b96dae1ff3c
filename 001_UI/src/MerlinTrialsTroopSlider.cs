using UI;

/// <summary>
/// The troop row of the event march screens (Merlin trials, expedition...): a TroopSlider that the screen
/// may lock (isEnable false: the count is fixed).
/// </summary>
public class MerlinTrialsTroopSlider : TroopSlider
{
    public MarchAllocType Type = MarchAllocType.MerlinTrials;

    private bool _isEnable = true;

    public bool isEnable
    {
        get { return _isEnable; }
        set
        {
            _isEnable = value;
            if (slider != null)
            {
                slider.enabled = value;
            }
        }
    }
}
