/*
 * Runs one step in a queue driven by TinyAssistantProxy. Execute finishes at once when Data is
 * null; otherwise ExecuteDefault asks the subclass for a payload and a class name and sends them
 * to LinkerHub. A null payload finishes the step. Finish tears the step down and advances the
 * proxy to the next step.
 */
using UnityEngine;

public class TinyAssistantTask
{
    public TinyAssistantData Data { get; set; }
    protected bool isDestroy = false;
    public TinyAssistantTask() { }

    public void Execute()
    {
        if (Data == null)
        {
            this.Finish();
            return;
        }

        ExecuteDefault();
    }

    protected virtual void ExecuteDefault()
    {
        LPBase data = GetLinkHudData();
        if (data != null)
        {
            if(!string.IsNullOrEmpty(LinkHubClassName()))
            {
                LinkerPara para = new LinkerPara();
                para.classname = LinkHubClassName();
                // The payload is serialized on its own and stored as content, then the whole
                // LinkerPara is serialized again, so the payload travels as an embedded string.
                para.content = Utils.Object2Json(data);
                LinkerHub.Instance.Distribute(Utils.Object2Json(para));
            }
        }
        else
        {
            this.Finish();
        }
    }

    public void Finish()
    {
        // Dipose sets isDestroy, so only the first Finish advances the proxy. Calling Dipose
        // directly beforehand also makes Finish do nothing.
        if (isDestroy) { return; }

        LinkerHub.Instance.DisposeHintAnyway();
        Dipose();
        TinyAssistantProxy.Instance.Next();
    }

    protected virtual LPBase GetLinkHudData()
    {
        return null;
    }

    protected virtual string LinkHubClassName()
    {
        return string.Empty;
    }

    protected virtual void DiposeExtraData() { }

    public void Dipose()
    {
        isDestroy = true;
        DiposeExtraData();
    }
}
