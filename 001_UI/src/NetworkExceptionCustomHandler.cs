/*
 * A lazily created singleton that maps integer error numbers to one handler each. Callers register
 * handlers, and later ask Invoke whether a custom handler took the error; Clear drops every
 * registration.
 */
using System;
using System.Collections.Generic;

public class NetworkExceptionCustomHandler {
    public static NetworkExceptionCustomHandler Instance {
        get {
            if(_instance == null) {
                _instance = new NetworkExceptionCustomHandler();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Null handlers are ignored and the first registration for a number wins; a later one is only
    /// logged.
    /// </summary>
    public void Register(int errorNum, Action handler) {
        if (handler == null) {
            return;
        }

        if (_handlerDic.ContainsKey(errorNum)) {
            D.Log("Duplicated exception handler: " + errorNum);
            return;
        }

        _handlerDic[errorNum] = handler;
    }

    public void Clear() {
        _handlerDic.Clear();
    }

    /// <summary>
    /// Returns true only when a handler exists and ran; an exception thrown by the handler
    /// propagates to the caller.
    /// </summary>
    public bool Invoke(int errorNum) {
        if (_handlerDic.ContainsKey(errorNum)) {
            _handlerDic[errorNum].Invoke();
            return true;
        }
        return false;
    }

    private static NetworkExceptionCustomHandler _instance;
    private Dictionary<int, Action> _handlerDic = new Dictionary<int, Action>();

}
