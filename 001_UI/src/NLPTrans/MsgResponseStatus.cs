namespace NLPTrans {
    /// <summary>
    /// Where a translation request stands: sent and waiting, answered, or failed.
    /// </summary>
    public enum MsgResponseStatus {
        Waiting,
        Success,
        Failed,
    }
}
