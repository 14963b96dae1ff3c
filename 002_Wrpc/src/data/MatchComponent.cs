using System.Collections.Generic;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Lanroren;

namespace data
{
    /// <summary>
    /// The match under a MatchEntity. Payload: 1 id, 2 the alliances, a map from alliance id to the
    /// id of its AllianceComponent.
    /// </summary>
    public class MatchComponent : ComponentBase
    {
        private static readonly MapField<ulong, ulong>.Codec _map_alliances_codec
            = new MapField<ulong, ulong>.Codec(FieldCodec.ForUInt64(8), FieldCodec.ForUInt64(16), 18);
        private readonly Dictionary<ulong, ulong> alliances_ = new Dictionary<ulong, ulong>();
        private ComponentsDictionary<ulong, AllianceComponent> _alliances;

        public ComponentsDictionary<ulong, AllianceComponent> Alliances
        {
            get
            {
                // Made on first use with the entity that the components are looked up in, which
                // a sync knows before this component is added to it.
                if (_alliances == null)
                    _alliances = new ComponentsDictionary<ulong, AllianceComponent>(this, "Alliances", Root ?? EntityManager.CurrentEntity, alliances_);
                return _alliances;
            }
        }

        protected override bool ApplyField(CodedInputStream input, uint tag, ISyncContext context)
        {
            if (tag != 18)
                return false;

            context.CurrentComponentCollection = Alliances;
            Alliances.ApplySync(input, _map_alliances_codec, context);
            return true;
        }
    }
}
