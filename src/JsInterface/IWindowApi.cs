namespace ZxAssistantClient.JsInterface
{
    /// <summary>
    /// Window control the page can call; BindWindow has to come before every other member.
    /// </summary>
    public interface IWindowApi
    {
        /// <summary>
        /// 隐藏窗口
        /// </summary>
        void HideWindow();
        /// <summary>
        /// 显示窗口
        /// </summary>
        void ShowWindow();
        /// <summary>
        /// 最大化窗口
        /// </summary>
        void MaxWindow();
        /// <summary>
        /// 还原最大化窗口
        /// </summary>
        void NormalWindow();
        /// <summary>
        /// 关闭窗口
        /// </summary>
        void CloseWindow();
        /// <summary>
        /// 调整窗口大小
        /// </summary>
        /// <param name="isMax"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        void ResizeWindow(bool isMax, int width, int height);
        /// <summary>
        /// 获取当前版本号
        /// </summary>
        /// <returns></returns>
        string GetVersion();
        /// <summary>
        /// 获取设备唯一表示
        /// </summary>
        /// <returns></returns>
        string GetDeviceId();

        /// <summary>
        /// 获得此实际winform控件窗口
        /// </summary>
        /// <param name="window"></param>
        void BindWindow(object window);

        /// <summary>
        /// 获取窗口大小
        /// </summary>
        /// <param name="jsCallback"></param>
        void GetWindowSize(CefSharp.IJavascriptCallback jsCallback);

        /// <summary>
        /// Copy图片至剪贴板
        /// </summary>
        /// <returns></returns>
        void CopyImageToClipBoard(string imageUrl, CefSharp.IJavascriptCallback javascriptCallback);

        /// <summary>
        /// 清空剪贴板图片
        /// </summary>
        void ClearClipBoardImg();

    }
}
