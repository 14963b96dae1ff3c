using System;

namespace Network
{
    /// <summary>
    /// Runs actions pushed from socket threads on the thread that ticks it, and raises OnTick with
    /// the seconds of each tick.
    /// </summary>
    public interface IThreadDispatcher
    {
        event Action<float> OnTick;
        void Push(Action action);
    }
}
