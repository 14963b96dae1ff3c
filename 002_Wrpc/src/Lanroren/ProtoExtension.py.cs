/*
 * Extension methods let plain List<T> and Dictionary<TKey,TValue> stand in for protobuf
 * RepeatedField and MapField. They clone, merge, read, write, size and compare these collections
 * through the same FieldCodec and MapField.Codec objects that generated code uses. Reads assume
 * the caller has just consumed the field tag: they start from LastTag, or read the first element
 * at once and go on while the next tag repeats. Sync methods apply an incoming change to an
 * existing collection. When the context's OpCode is 2 the field is a length-delimited change-log
 * message bracketed by StartSubItem and EndSubItem; otherwise its values are simply appended, and
 * the method returns whether the collection changed.
 */
using System.Collections.Generic;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Lanroren {
    public static class ProtoExtension {
        // Clone
        public static List<T> Clone<T>(this List<T> _this) {
            var ct = new List<T>(_this.Count);
            if (_this.Count > 0) {
                ct.AddRange(_this);
                var idc = ct[0] as IDeepCloneable<T>;
                if (idc != null)
                    for (var i = 0; i < _this.Count; i++) {
                        ct[i] = ((IDeepCloneable<T>) _this[i]).Clone();
                    }
            }

            return ct;
        }

        // MergeFrom
        public static void Add<T>(this List<T> _this, List<T> list) {
            _this.AddRange(list);
        }

        // Read
        public static void AddEntriesFrom<T>(this List<T> _this, CodedInputStream input, FieldCodec<T> codec) {
            var tag = input.LastTag;
            var reader = codec.ValueReader;
            if (FieldCodec<T>.IsPackedRepeatedField(tag)) {
                var length = input.ReadLength();
                // A zero length is an empty packed run, so nothing is added and no limit is
                // pushed.
                if (length > 0) {
                    var oldLimit = input.PushLimit(length);
                    while (!input.ReachedLimit) {
                        _this.Add(reader(input));
                    }

                    input.PopLimit(oldLimit);
                }
            } else {
                // The first value belongs to the tag already read. MaybeConsumeTag then takes each
                // immediately following repeat of the same tag, so values split by other fields
                // are picked up only when this method is called again.
                do {
                    _this.Add(reader(input));
                } while (input.MaybeConsumeTag(tag));
            }
        }

        // Write
        public static void WriteTo<T>(this List<T> _this, CodedOutputStream output, FieldCodec<T> codec) {
            // An empty repeated field writes nothing at all, not even a tag. The packed or unpacked
            // form follows the codec, as RepeatedField writes it.
            if (_this.Count == 0) {
                return;
            }

            // Copying into a temporary RepeatedField costs one allocation and copy per call.
            var field = new RepeatedField<T>();
            field.AddRange(_this);
            field.WriteTo(output, codec);
        }

        // CalculateSize
        public static int CalculateSize<T>(this List<T> _this, FieldCodec<T> codec) {
            // Returning zero for an empty list matches WriteTo, which writes nothing. Otherwise
            // the size includes the tags, as RepeatedField computes it.
            if (_this.Count == 0)
                return 0;
            var field = new RepeatedField<T>();
            field.AddRange(_this);
            return field.CalculateSize(codec);
        }

        // Equals
        public static bool ListEquals<T>(this List<T> _this, List<T> other) {
            if (ReferenceEquals(other, null)) {
                return false;
            }

            if (ReferenceEquals(other, _this)) {
                return true;
            }

            if (other.Count != _this.Count) {
                return false;
            }

            var comparer = EqualityComparer<T>.Default;
            for (var i = 0; i < _this.Count; i++) {
                if (!comparer.Equals(_this[i], other[i])) {
                    return false;
                }
            }

            return true;
        }

        // Clone
        public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> _this) {
            var clone = new Dictionary<TKey, TValue>(_this);
            if (typeof(IDeepCloneable<TValue>).IsAssignableFrom(typeof(TValue))) {
                foreach (var pair in _this) {
                    clone[pair.Key] = ((IDeepCloneable<TValue>) pair.Value).Clone();
                }
            }

            return clone;
        }

        // MergeFrom
        public static void Add<TKey, TValue>(this Dictionary<TKey, TValue> _this, Dictionary<TKey, TValue> dict) {
            foreach (var pair in dict) {
                _this[pair.Key] = pair.Value;
            }
        }

        // Read
        public static void AddEntriesFrom<TKey, TValue>(this Dictionary<TKey, TValue> _this, CodedInputStream input,
            MapField<TKey, TValue>.Codec codec) {
            // Each entry is one length-delimited message read into a single adapter that is reset
            // before every entry. The first entry follows the map tag the caller already consumed,
            // and a repeated key keeps its last value.
            var adapter = new MapEntryAdapter<TKey, TValue>(codec);
            do {
                adapter.Reset();
                input.ReadMessage(adapter);
                _this[adapter.Key] = adapter.Value;
            } while (input.MaybeConsumeTag(codec.MapTag));
        }

        // Write
        public static void WriteTo<TKey, TValue>(this Dictionary<TKey, TValue> _this, CodedOutputStream output,
            MapField<TKey, TValue>.Codec codec) {
            // Every entry is written as the map tag followed by a length-prefixed entry message,
            // in the dictionary's enumeration order; an empty dictionary writes nothing.
            var message = new MapEntryAdapter<TKey, TValue>(codec);
            foreach (var entry in _this) {
                message.Key = entry.Key;
                message.Value = entry.Value;
                output.WriteTag(codec.MapTag);
                output.WriteMessage(message);
            }
        }

        // CalculateSize
        public static int CalculateSize<TKey, TValue>(this Dictionary<TKey, TValue> _this,
            MapField<TKey, TValue>.Codec codec) {
            if (_this.Count == 0) {
                return 0;
            }

            var message = new MapEntryAdapter<TKey, TValue>(codec);
            var size = 0;
            foreach (var entry in _this) {
                message.Key = entry.Key;
                message.Value = entry.Value;
                // This mirrors WriteTo entry by entry: the tag bytes plus ComputeMessageSize,
                // which counts both the length prefix and the entry body. A map tag of 26 adds 1
                // byte per entry.
                size += CodedOutputStream.ComputeRawVarint32Size(codec.MapTag);
                size += CodedOutputStream.ComputeMessageSize(message);
            }

            return size;
        }

        // Equals
        public static bool DictionaryEquals<TKey, TValue>(this Dictionary<TKey, TValue> _this,
            Dictionary<TKey, TValue> other) {
            if (other == null) {
                return false;
            }

            if (ReferenceEquals(other, _this)) {
                return true;
            }

            if (other.Count != _this.Count) {
                return false;
            }

            var valueComparer = EqualityComparer<TValue>.Default;

            foreach (var pair in _this) {
                if (!other.TryGetValue(pair.Key, out var otherValue)) {
                    return false;
                }

                if (!valueComparer.Equals(otherValue, pair.Value)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// For each id, this records a ref-count operation with refCountVar and then registers
        /// currentComponentCollection as that id's parent, in that order.
        /// </summary>
        public static void ProcessComponentIdChange(IList<ulong> list, ISyncContext context,
            object currentComponentCollection, int refCountVar) {
            foreach (var id in list) {
                context.AddRefCountOperation(id, refCountVar);
                context.ParentChanged(currentComponentCollection, id);
            }
        }

        /// <summary>
        /// Opens a length-delimited sub-message: it reads the length, refuses to exceed
        /// RecursionLimit, then narrows the stream to that length. The returned token is the
        /// previous limit and must be passed to EndSubItem.
        /// </summary>
        public static int StartSubItem(this CodedInputStream input) {
            int length = input.ReadLength();
            if (input.RecursionDepth >= input.RecursionLimit) {
                throw InvalidProtocolBufferException.RecursionLimitExceeded();
            }

            int oldLimit = input.PushLimit(length);
            input.RecursionDepth++;
            return oldLimit;
        }

        /// <summary>
        /// Call this after the sub-message's fields have been read. The last tag must be the end
        /// marker 0 and the limit must be fully consumed, or TruncatedMessage is thrown; depth and
        /// limit are then restored.
        /// </summary>
        public static void EndSubItem(this CodedInputStream input, int token) {
            input.CheckReadEndOfStreamTag();
            if (!input.ReachedLimit) {
                throw InvalidProtocolBufferException.TruncatedMessage();
            }

            input.RecursionDepth--;
            input.PopLimit(token);
        }

        /// <summary>
        /// Supplies the value used when padding. String and ByteString get their empty values
        /// instead of null; anything else comes from Activator.CreateInstance, which gives 0 for
        /// numeric types and a new empty instance for message classes.
        /// </summary>
        private static object CreateInstance<T>() {
            if (typeof(T) == typeof(string)) {
                return string.Empty;
            }

            if (typeof(T) == typeof(ByteString)) {
                return ByteString.Empty;
            }

            return System.Activator.CreateInstance<T>();
        }

        /// <summary>
        /// The static field is computed once per closed type T, on the first use of
        /// DefaultValue&lt;T&gt;.
        /// </summary>
        private static class DefaultValue<T> {
            public static readonly T Default = (T) CreateInstance<T>();
        }

        /// <summary>
        /// Reads a change-log message up to the current limit: field 1 (tag 8) is the operation,
        /// field 2 (tag 16) the target length and field 3 (tag 24 or 26) the payload. Field 3 is
        /// applied with the operation and length seen so far, so those must come earlier on the
        /// wire.
        /// </summary>
        public static bool ApplySyncWireArrayChangeLog<T>(this List<T> _this, CodedInputStream input, FieldCodec<T> codec,
            ISyncContext context) {
            var ischanged = false;
            var operation = 0;
            var newLength = 0u;
            var lengthFound = false;
            var reader = codec.ValueReader;

            UnknownFieldSet unknownFields = null;

            uint tag;

            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    default:
                        unknownFields =
                            UnknownFieldSet.MergeFieldFrom(unknownFields, input);
                        break;
                    case 8: {
                        operation = input.ReadInt32();
                        break;
                    }
                    case 16: {
                        newLength = input.ReadUInt32();
                        // A length beyond the stream's size limit is rejected before any padding
                        // is done.
                        if (newLength > (uint) input.SizeLimit) {
                            throw InvalidProtocolBufferException.SizeLimitExceeded();
                        }

                        break;
                    }
                    case 24:
                    case 26: {
                        lengthFound = true;
                        // Operation 1 replaces the whole list with the values carried in field 3,
                        // packed or one per tag, read the same way AddEntriesFrom reads them.
                        if (operation == 1) {
                            if (FieldCodec<T>.IsPackedRepeatedField(tag)) {
                                ischanged = true;
                                _this.Clear();
                                int length = input.ReadLength();
                                if (length > 0) {
                                    int oldLimit = input.PushLimit(length);
                                    while (!input.ReachedLimit) {
                                        _this.Add(reader(input));
                                    }

                                    input.PopLimit(oldLimit);
                                }
                            } else {
                                ischanged = true;
                                _this.Clear();
                                do {
                                    _this.Add(reader.Invoke(input));
                                } while (input.MaybeConsumeTag(tag));
                            }
                        } else {
                            // Any other operation edits in place: pad to newLength, apply indexed
                            // item messages, then trim to newLength. For example, [a,b,c] with
                            // newLength 5 and one item (index 3, x) becomes [a,b,c,x,d], where d
                            // is the CreateInstance value; with newLength 2 the item is ignored
                            // and the list ends as [a,b].
                            var ac = _this as IList<T>;
                            while (ac.Count < newLength) {
                                ischanged = true;
                                ac.Add((T) CreateInstance<T>());
                            }

                            // The item helper returns true whenever it runs, so this result is
                            // true once any item was applied.
                            ischanged = ApplySyncWireArrayChangeLogItemRepeated(_this, input, codec, newLength);
                            while (_this.Count > newLength) {
                                ischanged = true;
                                _this.RemoveAt(_this.Count - 1);
                            }
                        }

                        break;
                    }
                }
            }


            // Without field 3, only the length is applied, whatever the operation: a length of 0
            // clears the list, otherwise it is padded with CreateInstance values or trimmed from
            // the end. A message without field 2 also clears the list, since newLength starts at
            // 0.
            if (!lengthFound) {
                if (newLength == 0) {
                    ischanged = true;
                    _this.Clear();
                } else {
                    while (_this.Count < newLength) {
                        ischanged = true;
                        _this.Add((T) CreateInstance<T>());
                    }

                    while (_this.Count > newLength) {
                        ischanged = true;
                        _this.RemoveAt(_this.Count - 1);
                    }
                }
            }

            return ischanged;
        }

        private static bool ApplySyncWireArrayChangeLogItem<T>(this List<T> _this, CodedInputStream input,
            FieldCodec<T> codec, uint newLength) {
            // Reads one item message, where field 1 (tag 8) is the index and field 2 (tag 16 or
            // 18) the value. Absent fields leave index 0 and a CreateInstance value.
            var index = 0;
            var value1 = (T) CreateInstance<T>();
            var reader = codec.ValueReader;
            UnknownFieldSet unknownFields = null;
            uint tag;

            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    default:
                        unknownFields =
                            UnknownFieldSet.MergeFieldFrom(unknownFields, input);
                        break;
                    case 8: {
                        index = (int) input.ReadUInt32();
                        break;
                    }
                    case 16:
                    case 18: {
                        value1 = reader(input);
                        break;
                    }
                }
            }

            var ac = _this as IList<T>;
            // The caller has already padded the list to at least newLength, so indices 0 to
            // newLength-1 exist; larger indices are dropped.
            if (index < newLength) {
                ac[index] = value1;
            }

            return true;
        }

        private static bool ApplySyncWireArrayChangeLogItemRepeated<T>(this List<T> _this, CodedInputStream input,
            FieldCodec<T> codec,
            uint newLength) {
            var ischanged = false;
            // LastTag is the field-3 tag the change log matched. Each repeat of it is one
            // length-delimited item bracketed by StartSubItem and EndSubItem, and the result is
            // that of the last item.
            var tag = input.LastTag;
            do {
                var oldLimit = input.StartSubItem();
                ischanged = ApplySyncWireArrayChangeLogItem(_this, input, codec, newLength);
                input.EndSubItem(oldLimit);
            } while (input.MaybeConsumeTag(tag));

            return ischanged;
        }

        public static bool ApplySync<T>(this List<T> _this, CodedInputStream input, FieldCodec<T> codec,
            ISyncContext context) {
            var tag = input.LastTag;
            var reader = codec.ValueReader;
            var ischanged = false;
            // OpCode 2 means the field is a length-delimited change log. Any other OpCode appends
            // plain repeated values and reports a change only if the count grew, so an empty
            // packed run reports false.
            var root = context.OpCode == 2;

            if (root) {
                int oldLimit = input.StartSubItem();
                ischanged = ApplySyncWireArrayChangeLog(_this, input, codec, context);
                input.EndSubItem(oldLimit);
            } else {
                var oldCount = _this.Count;
                _this.AddEntriesFrom(input, codec);
                ischanged = _this.Count != oldCount;
            }

            return ischanged;
        }


        /// <summary>
        /// Uses the same layout as the array change log: tag 8 for the operation, tag 16 for the
        /// length and tag 26 for the entries. Operation 1 rebuilds the map from the entries; any
        /// other operation removes entries whose adapter has Del set and upserts the rest. For
        /// example, {a:1, b:2} with entries (a, Del) and (c, 3) becomes {b:2, c:3}.
        /// </summary>
        public static bool ApplySyncWireMapChangeLog<TKey, TValue>(this Dictionary<TKey, TValue> _this, CodedInputStream input,
            MapField<TKey, TValue>.Codec codec, ISyncContext context) {
            var ischanged = false;
            var operation = 0;
            var newLength = 0u;
            var hasValuesField = false;

            UnknownFieldSet unknownFields = null;

            uint tag;

            while ((tag = input.ReadTag()) != 0) {
                switch (tag) {
                    default: {
                        unknownFields =
                            UnknownFieldSet.MergeFieldFrom(unknownFields, input);
                        break;
                    }
                    case 8: {
                        operation = input.ReadInt32();
                        break;
                    }
                    case 16: {
                        newLength = input.ReadUInt32();
                        break;
                    }
                    case 26: {
                        hasValuesField = true;
                        if (operation == 1) {
                            ischanged = true;
                            _this.Clear();
                            var adapter = new MapEntryAdapter<TKey, TValue>(codec);
                            do {
                                adapter.Reset();
                                input.ReadMessage(adapter);
                                _this[adapter.Key] = adapter.Value;
                            } while (input.MaybeConsumeTag(tag));
                        } else {
                            var adapter = new MapEntryAdapter<TKey, TValue>(codec);
                            do {
                                adapter.Reset();
                                input.ReadMessage(adapter);
                                if (adapter.Del) {
                                    ischanged = true;
                                    _this.Remove(adapter.Key);
                                } else {
                                    ischanged = true;
                                    _this[adapter.Key] = adapter.Value;
                                }
                            } while (input.MaybeConsumeTag(tag));
                        }

                        break;
                    }
                }
            }

            // Operation 1 with no entries leaves the map empty.
            if (operation == 1 && !hasValuesField) {
                ischanged = true;
                _this.Clear();
            }


            return ischanged;
        }

        public static bool ApplySync<TKey,TValue>(this Dictionary<TKey, TValue> _this, CodedInputStream input, MapField<TKey, TValue>.Codec codec, ISyncContext context) {
            var ischanged = false;
            var root = context.OpCode == 2;
            if (root) {
                int oldLimit = input.StartSubItem();
                ischanged = ApplySyncWireMapChangeLog(_this, input, codec, context);
                input.EndSubItem(oldLimit);
            } else {
                
                // Outside a change log, each entry is inserted with Dictionary.Add, which throws
                // ArgumentException when the key is already present. Because at least one entry is
                // always read, the result is true.
                var adapter = new MapEntryAdapter<TKey, TValue>(codec);
                do {
                    adapter.Reset();
                    input.ReadMessage(adapter);
                    ischanged = true;
                    _this.Add(adapter.Key, adapter.Value);
                } while (input.MaybeConsumeTag(codec.MapTag));
            }

            return ischanged;
        }
    }
}
