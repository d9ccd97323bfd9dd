namespace ALVOTECCourseLiving.Defination
{
    /// <summary>
    /// SDK 操作结果回调：模块、错误码（0 为成功）、错误信息
    /// </summary>
    public delegate void TicWrapperCallback(int ticModule, int errCode, string errMsg);
}
