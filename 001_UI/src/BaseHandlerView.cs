/*
 * A base MonoBehaviour for a view that keeps a reference to its dialog logic handler of type T.
 * The reference is set with RegisterLogicHandler and read with GetLogicHandler. OnOpen and OnClose
 * are empty hooks for subclasses.
 */
using UI;
using UnityEngine;

public abstract class BaseHandlerView<T> : MonoBehaviour, ILogicHandlerView<T> where T : UI.Dialog
{
    private T m_logicHandler;

    public void RegisterLogicHandler(T handler_)
    {
        this.m_logicHandler = handler_;
    }

    public T GetLogicHandler()
    {
        // Returns null until RegisterLogicHandler has been called.
        return this.m_logicHandler;
    }

    // 提供生命周期接口方便业务自定义子类逻辑
    public virtual void OnOpen()
    {
        // nothing to do
    }

    // 提供生命周期接口方便业务自定义子类逻辑
    public virtual void OnClose()
    {
        // nothing to do
    }
}
