namespace ALVOTECCourseLiving.Utils.Logger
{
    public static class Logger
    {
        /// <summary>
        /// The same log as LogHelper, under the name Logger.LogHelper.
        /// </summary>
        public class LogHelper : global::ALVOTECCourseLiving.Utils.Logger.LogHelper
        {
        }
    }
}
