/*
 * Lets a native object supply the name it is registered under for script.
 */
namespace ZxAssistantClient.JsInterface
{
    public interface IRegisterable
    {
        string GetJsObjName();
    }
}
