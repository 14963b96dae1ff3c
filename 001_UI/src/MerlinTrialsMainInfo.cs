/// <summary>
/// One row of the Merlin trials table (merlin_trials_main): the trial opponent's picture.
/// </summary>
public class MerlinTrialsMainInfo : BaseInfo
{
    [Config(Name = "icon")]
    public string Icon;

    public string IconPath
    {
        get { return "Texture/MerlinTrials/" + Icon; }
    }
}
