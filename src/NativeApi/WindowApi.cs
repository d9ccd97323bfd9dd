/*
 * Carries out window and clipboard requests from page script on one WinForms Form, which
 * BindWindow must supply first. Window changes go through RunInMainThread; when called from
 * another thread it posts them to the form's UI thread, so they finish after the call returns.
 * CopyImageToClipBoard downloads the image into a folder under Documents, then on the UI thread
 * puts that file on the clipboard and answers the script callback. ClearClipBoardImg deletes that
 * folder. Version and device id are returned directly, with an empty string on failure.
 */
using ALVOTECCourseLiving.BLL;
using ALVOTECCourseLiving.Model;
using ALVOTECCourseLiving.Utils;
using ALVOTECCourseLiving.Utils.Logger;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using ZxAssistantClient.JsInterface;

namespace ZxAssistantClient.NativeApi
{
    public class WindowApi : IWindowApi, IRegisterable
    {
        /// <summary>
        /// Set by BindWindow. Until then, every RunInMainThread call fails on the null form and is
        /// only logged.
        /// </summary>
        private Form form;
        private BrowserControlInfo browserControlInfo;


        public void BindWindow(object window)
        {
            // Throws InvalidCastException to the caller if window is not a Form.
            this.form = (Form)window;
        }

        public void HideWindow()
        {
            Logger.LogHelper.Info("执行窗口方法：隐藏窗口");
            RunInMainThread(() =>
            {
                // Hiding is done by minimizing the form.
                this.form.WindowState = FormWindowState.Minimized;
            });
        }

        public void ShowWindow()
        {
            Logger.LogHelper.Info("执行窗口方法：展示窗口");
            RunInMainThread(() =>
            {
                try
                {
                    this.form.Show();
                }
                catch (Exception ex)
                {
                    Logger.LogHelper.Error("ShowWindow 失败" + ex.ToString());
                }

            });
        }

        public void MaxWindow()
        {
            Logger.LogHelper.Info("执行窗口方法：最大化");
            RunInMainThread(() =>
            {
                // MaximumSize is capped to the primary screen's working area before maximizing, so
                // the maximized form is no larger than that area. This body has no try block;
                // called from ResizeWindow, it runs inline inside ResizeWindow's try.
                form.MaximumSize = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
                this.form.WindowState = FormWindowState.Maximized;
            });
        }

        public void NormalWindow()
        {          
            Logger.LogHelper.Info("执行窗口方法：正常化窗口");
            RunInMainThread(() =>
            {
                try
                {
                    this.form.WindowState = FormWindowState.Normal;
                    this.form.StartPosition = FormStartPosition.CenterScreen;
                    // The form is sized to 80 percent of the working area and then centered.
                    // Example: a 1920 by 1040 area gives 1536 by 832, with Top 104 and Left 192.
                    this.form.Width = (int)(System.Windows.Forms.SystemInformation.WorkingArea.Width * 0.8);
                    this.form.Height = (int)(System.Windows.Forms.SystemInformation.WorkingArea.Height * 0.8);
                    this.form.Top = (System.Windows.Forms.SystemInformation.WorkingArea.Height - this.form.Height) / 2;
                    this.form.Left = (System.Windows.Forms.SystemInformation.WorkingArea.Width - this.form.Width) / 2;
                }
                catch (Exception ex)
                {

                    Logger.LogHelper.Error("NormalWindow 失败" + ex.ToString());
                }
            });
        }

        public void CloseWindow()
        {
            Logger.LogHelper.Info("执行窗口方法：关闭窗口");
            RunInMainThread(() =>
            {
                try
                {
                    // Errors are caught here because a posted action that throws would fail on the
                    // UI thread, outside RunInMainThread's try.
                    this.form.Close();
                }
                catch (Exception ex)
                {

                    Logger.LogHelper.Error("CloseWindow 失败" + ex.ToString());
                }

            });
        }

        public void GetWindowSize(CefSharp.IJavascriptCallback jsCallback)
        {
            RunInMainThread(() =>
            {
                // Sends JSON holding z from PrimaryScreen.GetScale and w and h as the form's
                // current pixel size. The callback runs inside the UI-thread step, so it never
                // fires if no form is bound.
                var ret = new
                {
                    z = PrimaryScreen.GetScale(),
                    w = form.Width,
                    h = form.Height
                };

                var rsp = JsonConverter.Serialize(ret, null);

                jsCallback?.ExecuteAsync(rsp);
            });
        }

        public void ResizeWindow(bool isMax, int width, int height)
        {
            Logger.LogHelper.Info($"执行窗口方法：改变窗口尺寸 {isMax} {width} {height}");
            RunInMainThread(() =>
            {
                try
                {
                    if (isMax)
                    {
                        // This already runs on the UI thread, so MaxWindow's own RunInMainThread
                        // call runs inline.
                        this.MaxWindow();
                    }
                    else
                    {
                        this.form.WindowState = FormWindowState.Normal;
                        this.form.StartPosition = FormStartPosition.CenterScreen;

                        // A nonzero size is multiplied by the scale from PrimaryScreen.GetScale;
                        // zero picks 60 percent of the working area with no scaling. Example:
                        // width 1000 at scale 1.5 gives 1500, and width 0 in a 1920-wide area
                        // gives 1152.
                        double dpi = PrimaryScreen.GetScale();

                        if (width == 0)
                        {
                            width = (int)(System.Windows.Forms.SystemInformation.WorkingArea.Width * 0.6);
                            this.form.Width = width;
                        }
                        else
                        { 
                            this.form.Width = (int)(width * dpi);
                        }

                        if (height == 0)
                        {
                            height = (int)(System.Windows.Forms.SystemInformation.WorkingArea.Height * 0.6);
                            this.form.Height = height;
                        }
                        else
                        { 
                            this.form.Height = (int)(height * dpi);
                        }


                        this.form.StartPosition = FormStartPosition.CenterScreen;
                        // Top and Left center the form in the working area. Sizes are not clamped,
                        // so a 1200-high form in a 1040-high area gets Top -80.
                        this.form.Top = (System.Windows.Forms.SystemInformation.WorkingArea.Height - this.form.Height) / 2;
                        this.form.Left = (System.Windows.Forms.SystemInformation.WorkingArea.Width - this.form.Width) / 2;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogHelper.Error("ResizeWindow 失败" + ex.ToString());
                }
            });
        }

        public string GetVersion()
        {
            try
            {
                // Returns the running assembly's version in dotted form, such as 1.0.0.0.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                Logger.LogHelper.Error("GetVersion 失败" + ex.ToString());
                return "";
            }
        }

        public string GetDeviceId()
        {
            try
            {
                // Any exception from DeviceInfoHelper is logged and turned into an empty string.
                return DeviceInfoHelper.DeviceId;
            }
            catch (Exception ex)
            {
                Logger.LogHelper.Error("GetDeviceId 失败" + ex.ToString());
                return "";
            }

        }

        private void RunInMainThread(Action action)
        {
            try
            {
                // BeginInvoke posts the action and returns without waiting, so exceptions thrown
                // inside the action are not caught here. That is why the callers wrap their own
                // bodies in try blocks.
                if (this.form.InvokeRequired)
                {
                    this.form.BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (Exception ex)
            {
                Logger.LogHelper.Error("渲染程序上升到主线程失败" + ex.ToString());
            }
        }

        public string GetJsObjName()
        {
            return "windowsApi";
        }


        /// <summary>
        /// 下载文件到本地
        /// </summary>
        /// <param name="url"></param>
        private void DownloadFile(string url, Action<string> downloadSuccess)
        {
            string filePath;
            try
            {
                // The file name is the current time as a UTC file-time count. The file always gets
                // a .jpg extension, whatever the image format.
                string fileName = DateTime.Now.ToFileTimeUtc().ToString();

                string dicPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\ALVOTECAssistant\\ClipBoardImg\\";

                if (!Directory.Exists(dicPath))
                {
                    Directory.CreateDirectory(dicPath);
                }

                filePath = dicPath + fileName + ".jpg";

                WebClient client = new WebClient();
                client.DownloadFileCompleted += (s, e) =>
                {
                    // A failed or cancelled download hands on no file.
                    downloadSuccess.Invoke(e.Error == null && !e.Cancelled ? filePath : null);
                };
                client.DownloadProgressChanged += (s, e) =>
                {
                };
                // The download runs in the background, and downloadSuccess is called from the
                // completion event. If setup throws, for example on a malformed URL,
                // downloadSuccess is called at once with null.
                client.DownloadFileAsync(new Uri(url), filePath);
                client.Dispose();
            }
            catch (Exception ex)
            {
                LogHelper.Error("下载剪贴板图片出错:" + ex.ToString());
                downloadSuccess.Invoke(null);
            }
        }

        /// <summary>
        /// The image goes on the clipboard as a file drop list, so pasting gives the file. The
        /// callback is invoked with false when the download or the clipboard fails.
        /// </summary>
        public void CopyImageToClipBoard(string imageUrl, CefSharp.IJavascriptCallback javascriptCallback)
        {
            DownloadFile(imageUrl, fileName => {

                // Clipboard calls need the UI thread, so the handling is marshaled there first.
                RunInMainThread(() => {
                    try
                    {
                        if (fileName == null)
                        {
                            javascriptCallback.ExecuteAsync(false);
                            return;
                        }
                        // Clearing first drops whatever the clipboard held before the new file
                        // list is set.
                        Clipboard.Clear();

                        Clipboard.SetFileDropList(new StringCollection { fileName });

                        javascriptCallback.ExecuteAsync(true);
                    }
                    catch (Exception ex)
                    {

                        LogHelper.Error("设置粘贴板失败：" + ex.ToString());
                        javascriptCallback.ExecuteAsync(false);
                    }
                });
            });

        }

        public void ClearClipBoardImg()
        {
            try
            {
                // Deletes the whole folder recursively, so file paths already placed on the
                // clipboard then refer to missing files. A failed delete, such as one on a locked
                // file, is logged and swallowed; DownloadFile creates the folder again on its next
                // use.
                string dicPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\ALVOTECAssistant\\ClipBoardImg\\";

                if (Directory.Exists(dicPath))
                {
                    Directory.Delete(dicPath,true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("清空粘贴板失败：" + ex.ToString());
            }

        }
    }
}
