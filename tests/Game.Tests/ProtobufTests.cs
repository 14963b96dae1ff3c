/*
 * Round-trips the Wrpc protobuf messages through bytes and checks that each parsed copy equals its
 * source, down to nested map entries. It also checks that a cut-short buffer throws and that
 * ProtoExtension.ApplySync appends repeated values to an existing list. SampleMatchResult is the
 * shared fixture for three of the tests, and each call builds a fresh object.
 */
using System;
using Google.Protobuf;
using Wrpc;
using Xunit;

namespace Game.Tests
{
    public class ProtobufTests
    {
        /// <summary>
        /// Every level carries nonzero values: alliance key 42, building key 1 and monster key 2. A
        /// round trip therefore has to carry maps nested inside maps.
        /// </summary>
        static MatchResult SampleMatchResult()
        {
            var stats = new AllianceStats { score = 5, playerNum = 3 };
            stats.buildingStats[1] = new BuildingStats { duration = 10, score = 20 };
            stats.monsterStats[2] = new MonsterStats { damage = 1, kill = 2, score = 3 };
            var result = new MatchResult { winnerId = 7, endTime = 99, closeTime = 120 };
            result.allianceStats[42] = stats;
            return result;
        }

        [Fact]
        public void MatchResultSurvivesRoundTrip()
        {
            var result = SampleMatchResult();

            var back = MatchResult.Parser.ParseFrom(result.ToByteArray());

            Assert.Equal(result, back);
            // Reading a value three levels down shows that the nested maps were parsed as well as
            // the top-level fields.
            Assert.Equal(20u, back.allianceStats[42].buildingStats[1].score);
        }

        [Fact]
        public void DescriptorMadeMessagesSurviveRoundTrip()
        {
            var appeared = new MonsterAppearedRequest();
            // The negative mapX and the damageRecords map entry 9 -> 120 get encoded, while the
            // second MonsterInfo sets only internalId, so default-valued fields are checked too.
            appeared.MonsterInfos.Add(new MonsterInfo { internalId = 3, mapX = -4, hp = 500, damageRecords = { { 9UL, 120L } } });
            appeared.MonsterInfos.Add(new MonsterInfo { internalId = 4 });
            var send = new SendMatchResultRequest { Result = SampleMatchResult(), PlayerScore = 12 };

            var appearedBack = MonsterAppearedRequest.Parser.ParseFrom(appeared.ToByteArray());
            var sendBack = SendMatchResultRequest.Parser.ParseFrom(send.ToByteArray());

            Assert.Equal(appeared, appearedBack);
            Assert.Equal(120L, appearedBack.MonsterInfos[0].damageRecords[9UL]);
            Assert.Equal(send, sendBack);
            Assert.Equal("MonsterInfos", MonsterAppearedRequest.Descriptor.Fields[MonsterAppearedRequest.MonsterInfosFieldNumber].Name);
        }

        [Fact]
        public void MalformedBufferIsRefused()
        {
            var bytes = new SendMatchResultRequest { Result = SampleMatchResult(), PlayerScore = 12 }.ToByteArray();

            // Dropping the last 3 bytes cuts off data that the encoded message needs, and the
            // parser is expected to throw rather than return a partial message.
            Assert.Throws<InvalidProtocolBufferException>(() => SendMatchResultRequest.Parser.ParseFrom(bytes.AsSpan(0, bytes.Length - 3).ToArray()));
        }

        [Fact]
        public void PlainListSyncReportsTheAppendedValues()
        {
            // Tag 8 is field 1 with varint wire type ((1 << 3) | 0), so the bytes hold field 1 = 5
            // and then field 1 = 6. ReadTag consumes the first tag and leaves the stream on the
            // value 5.
            var input = new CodedInputStream(new byte[] { 8, 5, 8, 6 });
            input.ReadTag();
            var list = new System.Collections.Generic.List<ulong> { 1 };

            // The codec's tag 8 matches the second tag in the stream, so both values are read. The
            // existing 1 stays at the front, giving {1, 5, 6}.
            Assert.True(Lanroren.ProtoExtension.ApplySync(list, input, FieldCodec.ForUInt64(8), new Lanroren.SyncContext { OpCode = 1 }));
            Assert.Equal(new ulong[] { 1, 5, 6 }, list);
        }
    }
}
