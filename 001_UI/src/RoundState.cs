/// <summary>
/// The stages of an event round, in order; a round at Finish or later has ended.
/// </summary>
public enum RoundState
{
    NotStart = 0,
    SignUp = 1,
    Waiting = 2,
    Prepare = 3,
    Start = 4,
    Finish = 5,
}
