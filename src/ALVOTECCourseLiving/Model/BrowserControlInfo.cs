namespace ALVOTECCourseLiving.Model
{
    /// <summary>
    /// 浏览器控件信息
    /// </summary>
    public class BrowserControlInfo
    {
    }
}
