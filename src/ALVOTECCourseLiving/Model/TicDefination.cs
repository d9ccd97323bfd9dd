namespace ALVOTECCourseLiving.Model
{
    /// <summary>
    /// SDK 事件回调，json 如 {"Action":"OnTICForceOffline"}
    /// </summary>
    public delegate void TicCommonCallback(string json);

    /// <summary>
    /// IM 消息回调
    /// </summary>
    public delegate void TicIMCallback(int imType, string fromUserId, string msg, string msgSeq, string msgUniqueId);

    /// <summary>
    /// IM 消息类型
    /// </summary>
    public enum TicImType
    {
        StringC2CTextMsg = 0,
        StringC2CCustomMsg = 1,
        StringGroupTextMsg = 2,
        StringGroupCustomMsg = 3,
        StringBoardMsg = 4
    }
}
