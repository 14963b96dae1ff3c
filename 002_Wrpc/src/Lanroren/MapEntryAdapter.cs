/*
 * Reads and writes one map entry as a small message of its own, with field tags taken from the
 * map's codec, plus a removal flag for change logs. Reset returns the key and value to the codec
 * defaults, so one adapter can be reused. MergeFrom only overwrites the fields that appear in the
 * input, so calling Reset first keeps an earlier entry's values from carrying over.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;

namespace Lanroren {
    /// <summary>
    /// One map entry on the wire, read and written with the map's codec: key as field 1, value as
    /// field 2, and in a change log Del (field 3) marking the key as removed.
    /// </summary>
    public class MapEntryAdapter<TKey, TValue> : IMessage {
        /// <summary>
        /// Field 3 as a varint: (3 &lt;&lt; 3) | 0 = 24.
        /// </summary>
        private const uint DelTag = 24;
        private readonly FieldCodec<TKey> _keyCodec;
        private readonly FieldCodec<TValue> _valueCodec;

        public TKey Key { get; set; }
        public TValue Value { get; set; }
        public bool Del { get; set; }

        public MapEntryAdapter(MapField<TKey, TValue>.Codec codec) {
            _keyCodec = codec.KeyCodec;
            _valueCodec = codec.ValueCodec;
            Reset();
        }

        public void Reset() {
            Key = _keyCodec.DefaultValue;
            Value = _valueCodec.DefaultValue;
            Del = false;
        }

        public void MergeFrom(CodedInputStream input) {
            uint tag;
            while ((tag = input.ReadTag()) != 0) {
                if (tag == _keyCodec.Tag) {
                    Key = _keyCodec.Read(input);
                } else if (tag == _valueCodec.Tag) {
                    Value = _valueCodec.Read(input);
                } else if (tag == DelTag) {
                    Del = input.ReadBool();
                } else {
                    input.SkipLastField();
                }
            }
        }

        public void WriteTo(CodedOutputStream output) {
            _keyCodec.WriteTagAndValue(output, Key);
            _valueCodec.WriteTagAndValue(output, Value);
            if (Del) {
                output.WriteTag(DelTag);
                output.WriteBool(true);
            }
        }

        public int CalculateSize() {
            // Del adds one tag byte and one bool byte when true, and nothing when false, matching
            // what WriteTo writes.
            return _keyCodec.CalculateSizeWithTag(Key) + _valueCodec.CalculateSizeWithTag(Value) + (Del ? 2 : 0);
        }

        MessageDescriptor IMessage.Descriptor {
            // No descriptor; code that asks this message for one gets null.
            get { return null; }
        }
    }
}
