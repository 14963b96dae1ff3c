using UnityEngine;

/// <summary>
/// A timer bar of a job: its title, the time left and the progress; OnUpdate (each second) reads
/// the job again. The speed-up button is wired by the screen that shows the bar.
/// </summary>
public class TimerHUDUIItem : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel timeLabel;
    public UISlider progressBar;
    public UIButton speedUpBt;

    public long mJobID;
    public double mFreeTimeSecs;

    private double _leftTime;
    private double _duration;

    /// <summary>Shows the bar: title (a text key), its kind, seconds left of the duration.</summary>
    public void SetDetails(string titleKey, string description, TimerType timerType, double leftTime, double duration, int count)
    {
        titleLabel.text = Utils.XLAT(titleKey) + description;
        Show(leftTime, duration);
    }

    public void OnUpdate(int timeStamp)
    {
        JobHandle job = JobManager.Instance.GetJob(mJobID);
        if (job != null)
        {
            Show(job.LeftTime(), job.Duration());
        }
    }

    private void Show(double leftTime, double duration)
    {
        _leftTime = leftTime < 0 ? 0 : leftTime;
        _duration = duration;
        timeLabel.text = Utils.FormatTime((long)_leftTime);
        progressBar.value = _duration > 0 ? (float)(1 - _leftTime / _duration) : 1f;
    }
}
