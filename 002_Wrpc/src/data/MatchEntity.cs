using Google.Protobuf;
using Lanroren;

namespace data
{
    /// <summary>
    /// The synced state of an Alliance 1v1 match. Payload: 1 id, 2 the id of its Match component.
    /// </summary>
    public class MatchEntity : EntityBase
    {
        private ulong match_;

        public MatchComponent Match
        {
            get { return (MatchComponent)GetComponent(match_); }
        }

        protected override bool ApplyField(CodedInputStream input, uint tag, ISyncContext context)
        {
            if (tag != 16)
                return false;

            ulong oldId = match_;
            match_ = input.ReadUInt64();
            ComponentIdChanged(context, oldId, match_, "Match");
            return true;
        }
    }
}
