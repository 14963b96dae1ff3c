using System;
using UnityEngine;

/// <summary>
/// The game's clock: updateEvent every frame with the frame's seconds, secondEvent once a second
/// and threeSecondEvent every third second, both with the server's timestamp.
/// </summary>
public class Oscillator : MonoBehaviour
{
    private static Oscillator _instance;

    public static Oscillator Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Oscillator");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<Oscillator>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// False once the clock is gone (or before it is made); handlers are taken off only then.
    /// </summary>
    public static bool IsAvailable
    {
        get { return _instance != null; }
    }

    public event Action<double> updateEvent;
    public event Action<int> secondEvent;
    public event Action<int> threeSecondEvent;

    private float _elapsed;
    private int _seconds;

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        if (updateEvent != null)
            updateEvent(Time.deltaTime);
        _elapsed += Time.deltaTime;
        while (_elapsed >= 1f)
        {
            _elapsed -= 1f;
            _seconds++;
            int now = NetServerTime.inst.ServerTimestamp;
            if (secondEvent != null)
                secondEvent(now);
            if (_seconds % 3 == 0 && threeSecondEvent != null)
                threeSecondEvent(now);
        }
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
