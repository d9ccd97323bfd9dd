/*
 * AppVersion is the version of Const's own assembly, read once at first use.
 */
namespace ALVOTECCourseLiving.Utils
{
    public static class Const
    {
        public static readonly string AppVersion = typeof(Const).Assembly.GetName().Version.ToString();
    }
}
