namespace Wrpc
{
    /// <summary>
    /// Message ids of the Wrpc client service, in the order of its methods (Func2 is 1, Test1 2,
    /// Test2 3 ...). A reply carries the id of its request. The entity syncs come after them.
    /// </summary>
    public enum ClientMsgId : uint
    {
        CFunc2Request = 1,
        CTest1 = 2,
        CTest2Request = 3,
        CTest3Request = 4,
        CTest4Request = 5,
        CTest5Request = 6,
        CTest6Request = 7,
        CVerifyUserRequest = 8,
        CNotice = 9,
        CMonsterAppeared = 10,
        CSendChatMsg = 11,
        CPushChatMsg = 12,
        CGetHistoryChatMsg = 13,
        CPushData = 14,
        CSendMatchResult = 15,
        CNotifySyncEntity = 16,
        CNotifySyncEntityBundle = 17,
    }
}
