using Google.Protobuf;
using Lanroren;

namespace data
{
    /// <summary>
    /// One alliance of a match. Payload: 1 id, 2 its score.
    /// </summary>
    public class AllianceComponent : ComponentBase
    {
        public long Score { get; private set; }

        protected override bool ApplyField(CodedInputStream input, uint tag, ISyncContext context)
        {
            if (tag != 16)
                return false;

            Score = input.ReadInt64();
            return true;
        }
    }
}
