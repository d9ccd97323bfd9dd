/*
 * Assigns fixed integer codes 0 to 3 to four communication types.
 */
namespace ZxAssistantClient
{
    /// <summary>
    /// 通讯类型，协议
    /// </summary>
    public enum ApiType : int
    {
        WINDOWS = 0,
        IM = 1,
        TIC = 2,
        NATIVE_METHODS = 3
    }
}
