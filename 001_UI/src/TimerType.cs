/// <summary>
/// What a timer bar counts down (the job kind it shows).
/// </summary>
public enum TimerType
{
    TIMER_NONE,
    TIMER_FORGE,
    TIMER_DK_FORGE,
}
