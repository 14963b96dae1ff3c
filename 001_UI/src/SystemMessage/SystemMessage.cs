using System.Collections;

namespace SystemMessage
{
    /// <summary>
    /// A mail from the game (not from a player): its body as a table, its reward and how long the
    /// reward can still be collected ("attachment_expiration", a server timestamp).
    /// </summary>
    public class SystemMessage : AbstractMailEntry
    {
        public Reward reward;
        public long attachmentExpiration;

        public Hashtable HtBody
        {
            get { return body; }
        }

        public long AttachmentExpirationLeftTime
        {
            get { return attachmentExpiration - NetServerTime.inst.ServerTimestamp; }
        }

        public override void ApplyData(Hashtable record)
        {
            base.ApplyData(record);
            DB.DatabaseTools.UpdateData(record, "attachment_expiration", ref attachmentExpiration);
        }
    }
}
