/*
 * Exposes internal members of Google.Protobuf's CodedInputStream, FieldCodec, MapField codec and
 * InvalidProtocolBufferException as C# extension members. Each member forwards to an
 * UnsafeAccessor extern that binds to the package member by name at run time. Instance getters
 * bind through their get_ accessor methods. Static members bind through a null first argument of
 * the owning type. RecursionDepth alone is not the package's: it is a per-stream counter kept
 * here.
 */
using System;
using System.Runtime.CompilerServices;
using Google.Protobuf;
using Google.Protobuf.Collections;

namespace Lanroren {
    /// <summary>
    /// The stream, codec and exception members that the entity sync code reads from Google.Protobuf
    /// and that the served package keeps internal: each forwards to the package's own member.
    /// RecursionDepth counts the sub-items that StartSubItem opens on a stream.
    /// </summary>
    public static class ProtobufInternals {
        /// <summary>
        /// Keyed weakly, so a stream's counter goes away with the stream; a stream seen for the
        /// first time gets a box holding 0.
        /// </summary>
        private static readonly ConditionalWeakTable<CodedInputStream, StrongBox<int>> _depths =
            new ConditionalWeakTable<CodedInputStream, StrongBox<int>>();

        extension(CodedInputStream input) {
            // PushLimit returns the old limit, which has to go back to PopLimit once the
            // sub-message is read, in nested order.
            public int PushLimit(int byteLimit) => PushLimitOf(input, byteLimit);
            public void PopLimit(int oldLimit) => PopLimitOf(input, oldLimit);
            public bool ReachedLimit => ReachedLimitOf(input);
            public uint LastTag => LastTagOf(input);
            public void CheckReadEndOfStreamTag() => CheckReadEndOfStreamTagOf(input);
            public int RecursionDepth {
                get => _depths.GetOrCreateValue(input).Value;
                set => _depths.GetOrCreateValue(input).Value = value;
            }
        }

        extension<T>(FieldCodec<T> codec) {
            // Not an accessor: it wraps the codec's Read as a delegate.
            public Func<CodedInputStream, T> ValueReader => codec.Read;
            public uint Tag => FieldCodecAccess<T>.Tag(codec);
            public T DefaultValue => FieldCodecAccess<T>.DefaultValue(codec);
            // Called on FieldCodec<T> itself; the null argument only tells the accessor which type
            // owns the static method.
            public static bool IsPackedRepeatedField(uint tag) => FieldCodecAccess<T>.IsPackedRepeatedField(null, tag);
        }

        extension<TKey, TValue>(MapField<TKey, TValue>.Codec codec) {
            public uint MapTag => MapCodecAccess<TKey, TValue>.MapTag(codec);
            public FieldCodec<TKey> KeyCodec => MapCodecAccess<TKey, TValue>.KeyCodec(codec);
            public FieldCodec<TValue> ValueCodec => MapCodecAccess<TKey, TValue>.ValueCodec(codec);
        }

        /// <summary>
        /// Each of these builds a new exception and returns it for the caller to throw.
        /// </summary>
        extension(InvalidProtocolBufferException) {
            public static InvalidProtocolBufferException RecursionLimitExceeded() => RecursionLimitExceededOf(null);
            public static InvalidProtocolBufferException TruncatedMessage() => TruncatedMessageOf(null);
            public static InvalidProtocolBufferException SizeLimitExceeded() => SizeLimitExceededOf(null);
        }

        /// <summary>
        /// The Name has to match the package's member exactly; if it does not, the first call
        /// throws MissingMethodException rather than failing at compile time.
        /// </summary>
        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "PushLimit")]
        private static extern int PushLimitOf(CodedInputStream input, int byteLimit);
        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "PopLimit")]
        private static extern void PopLimitOf(CodedInputStream input, int oldLimit);
        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_ReachedLimit")]
        private static extern bool ReachedLimitOf(CodedInputStream input);
        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_LastTag")]
        private static extern uint LastTagOf(CodedInputStream input);
        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "CheckReadEndOfStreamTag")]
        private static extern void CheckReadEndOfStreamTagOf(CodedInputStream input);
        /// <summary>
        /// StaticMethod accessors take the owning type as their first parameter, and its value is
        /// ignored, hence the null arguments above.
        /// </summary>
        [UnsafeAccessor(UnsafeAccessorKind.StaticMethod, Name = "RecursionLimitExceeded")]
        private static extern InvalidProtocolBufferException RecursionLimitExceededOf(InvalidProtocolBufferException type);
        [UnsafeAccessor(UnsafeAccessorKind.StaticMethod, Name = "TruncatedMessage")]
        private static extern InvalidProtocolBufferException TruncatedMessageOf(InvalidProtocolBufferException type);
        [UnsafeAccessor(UnsafeAccessorKind.StaticMethod, Name = "SizeLimitExceeded")]
        private static extern InvalidProtocolBufferException SizeLimitExceededOf(InvalidProtocolBufferException type);

        /// <summary>
        /// Accessors to members of a generic type sit in a generic class whose type parameters
        /// match the target's, so T here is FieldCodec's own T.
        /// </summary>
        private static class FieldCodecAccess<T> {
            [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_Tag")]
            public static extern uint Tag(FieldCodec<T> codec);
            [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_DefaultValue")]
            public static extern T DefaultValue(FieldCodec<T> codec);
            [UnsafeAccessor(UnsafeAccessorKind.StaticMethod, Name = "IsPackedRepeatedField")]
            public static extern bool IsPackedRepeatedField(FieldCodec<T> type, uint tag);
        }

        /// <summary>
        /// The same rule holds for MapField's nested Codec: TKey and TValue follow the map's own.
        /// </summary>
        private static class MapCodecAccess<TKey, TValue> {
            [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_MapTag")]
            public static extern uint MapTag(MapField<TKey, TValue>.Codec codec);
            [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_KeyCodec")]
            public static extern FieldCodec<TKey> KeyCodec(MapField<TKey, TValue>.Codec codec);
            [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "get_ValueCodec")]
            public static extern FieldCodec<TValue> ValueCodec(MapField<TKey, TValue>.Codec codec);
        }
    }
}
