/*
 * Gives the page host services as the JS object "nativeMethods". These cover room parameters as
 * JSON, the app version, a refreshed token, log passthroughs and opening folders in Explorer. The
 * courseware export runs on a thread-pool task and writes one PDF per id into the Downloads
 * folder. For each id it fetches snapshot records, orders their picture URLs by sequence, and
 * writes the PDF through PdfManager to a path checked by GetPathInFolder. It then reports an
 * overall flag with the succeeded and failed ids through the JS callback.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CefSharp;
using Sentry.Protocol;
using Syroot.Windows.IO;
using ALVOTECCourseLiving.BLL;
using ALVOTECCourseLiving.BLL.DocumentManager;
using ALVOTECCourseLiving.Defination;
using ALVOTECCourseLiving.Model;
using ALVOTECCourseLiving.Utils;
using ALVOTECCourseLiving.Utils.Logger;
using ZxAssistantClient.JsInterface;
using Dict = System.Collections.Generic.Dictionary<string, object>;

#endregion

namespace ZxAssistantClient.NativeApi
{
    public class NativeMethods : INativeMethods, IRegisterable
    {
        public string GetJsObjName()
        {
            return "nativeMethods";
        }

        public string GetRoomInfo()
        {
            Dict args = Argument.Args;
            // TryAdd leaves any key already in Argument.Args with its existing value instead of
            // overwriting it.
            args.TryAdd("sdkAppId", RoomInfo.SdkAppId);
            args.TryAdd("accountType", RoomInfo.AccountType);
            args.TryAdd("userSig", RoomInfo.UserSig);
            args.TryAdd("privateMapKey", RoomInfo.PrivateMapKey);
            args.TryAdd("controlRole", RoomInfo.ControlRole);
            args.TryAdd("forceCheckMsg", RoomInfo.forceCheckMsg);
            args.TryAdd("signSalt", RoomInfo.SignSalt);
            args.TryAdd("classMode", RoomInfo.ClassMode);
            args.TryAdd("rt", RoomInfo.Rt);
            args.TryAdd("roomPlayerType", RoomInfo.RoomPlayerType);
            args.TryAdd("roomType", RoomInfo.RoomType); //课堂类型
            return JsonConverter.Serialize(args);
        }

        public string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public string GetToken()
        {
            // The token is refreshed before it is read, so the value returned is the one left
            // after the refresh attempt.
            HttpRequest.refreshToken();
            return RoomInfo.Token;
        }

        /// <summary>
        /// 导出课件pdf
        /// </summary>
        /// <param name="ids">数组id</param>
        /// <param name="jsCallback"></param>
        public void DownloadCoursewarePdf(string ids, IJavascriptCallback jsCallback)
        {
            bool isSucc = true;
            // The ids argument is expected as a JSON array of objects that carry "id" and "name"
            // fields.
            dynamic idList = JsonConverter.Deserialize<dynamic>(ids); //解析数组
            string downloadsPath = new KnownFolder(KnownFolderType.Downloads).Path; //下载文件夹路径
            
            List<String> succ = new List<string>();
            List<String> fail = new List<string>();
            // The method returns at once, and the export result reaches the page only through
            // jsCallback.
            Task.Run(() =>
            {
                foreach (var item in idList)
                {
                    string resId = Convert.ToString(item["id"]);
                    try
                    {
                        // An error reported here only clears isSucc. If snapshots then comes back
                        // null, that id is added to neither succ nor fail.
                        var snapshots = HttpRequest.GetSnapshots(resId, (string errMsg) =>
                        {
                            isSucc = false;
                        });
                        if (snapshots != null)
                        {
                            // 保存快照照片url
                            List<SnapShot> snapLst = new List<SnapShot>();
                            foreach (var snapshot in snapshots)
                            {
                                SnapShot snap = new SnapShot();
                                snap.SnapshotSeq = (int)snapshot["snapshotSeq"];
                                snap.SnapshotPicUrl = snapshot["snapshotPicUrl"];
                                snapLst.Add(snap);
                            }

                            // The item's name plus ".pdf" is resolved inside Downloads, and a name
                            // such as "..\x" throws, so that id lands in fail.
                            string fileName = GetPathInFolder(downloadsPath, Convert.ToString(item["name"]) + ".pdf");
                            #region 生成pdf
                            // URLs are sorted by sequence number, so records with sequence 3, 1, 2
                            // become PDF pages 1, 2, 3.
                            List<String> urlList = snapLst.OrderBy(w => w.SnapshotSeq).Select(x => x.SnapshotPicUrl).ToList(); //下载文件链接url集合
                            
                            PdfManager.GeneratePdf(urlList, fileName);
                            
                            succ.Add(resId);
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error($"导出课件失败，" + ex.ToString());
                        // The exception is caught per item, so one failed id does not stop the
                        // remaining ids from exporting.
                        isSucc = false;
                        fail.Add(resId);
                    }
                }

                // The result is serialized as {isSucc, succ, fail}, with each list holding
                // resource id strings.
                string result = JsonConverter.Serialize(new{isSucc = isSucc,succ = succ,fail = fail});
                if (jsCallback.CanExecute)
                {
                    jsCallback.ExecuteAsync(result);
                }
            });
        }

        public void LogError(string msg)
        {
            LogHelper.Error(msg);
        }

        public void LogWarn(string msg)
        {
            LogHelper.Warn(msg);
        }

        public void LogInfo(string msg)
        {
            LogHelper.Info(msg);
        }


        public void OpenDownloadFolder()
        {
            Process.Start(Environment.GetEnvironmentVariable("WINDIR") + "\\explorer.exe", new KnownFolder(KnownFolderType.Downloads).Path);
        }

        public void OpenFolder(string path)
        {
            // Double quotes are stripped and the path is wrapped in quotes, so spaces stay in one
            // argument, and a null path becomes an empty quoted argument.
            Process.Start(Environment.GetEnvironmentVariable("WINDIR") + "\\explorer.exe", "\"" + (path ?? string.Empty).Replace("\"", string.Empty) + "\"");
        }

        private static string GetPathInFolder(string baseFolder, string fileName)
        {
            // The trailing separator keeps a sibling such as "Downloads2\a.pdf" from passing the
            // prefix check for "Downloads".
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, so the prefix check compares the real target
            // location.
            string fullPath = Path.GetFullPath(basePath + fileName);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"文件名无效：{fileName}");
            return fullPath;
        }
    }
}
