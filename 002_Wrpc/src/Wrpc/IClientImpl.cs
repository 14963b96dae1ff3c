using System.Collections.Generic;

namespace Wrpc
{
    /// <summary>
    /// The client side of the Wrpc service: the calls the server pushes to the client.
    /// </summary>
    public interface IClientImpl : IErrorHandler
    {
        void SyncEntity(byte[] x);
        void SyncEntityBundle(byte[] x);
        void Notice(string key, List<string> param);
        void MonsterAppeared(List<MonsterInfo> monsterInfos);
        void PushChatMsg(ChatType chatType, string msg);
        void PushData(string message);
        void SendMatchResult(MatchResult matchResult, uint playerScore);
    }
}
