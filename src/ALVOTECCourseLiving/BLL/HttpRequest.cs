using System;
using System.Configuration;
using System.Net;
using System.Text;
using ALVOTECCourseLiving.Model;
using ALVOTECCourseLiving.Utils;
using ALVOTECCourseLiving.Utils.Logger;
using Newtonsoft.Json.Linq;

namespace ALVOTECCourseLiving.BLL
{
    /// <summary>
    /// Calls to the platform API at ApiUrl of the settings.
    /// </summary>
    public static class HttpRequest
    {
        public static string ApiUrl = ConfigurationManager.AppSettings["ApiUrl"];

        /// <summary>
        /// Trades RoomInfo.Rt for a new token in RoomInfo.Token; on a refusal the token stays.
        /// </summary>
        public static void refreshToken()
        {
            try
            {
                RoomInfo.Token = (string)Post("/api/token/refresh", new { rt = RoomInfo.Rt })["token"];
            }
            catch (Exception ex)
            {
                LogHelper.Error($"刷新token失败：{ex.Message}");
            }
        }

        /// <summary>
        /// 课件快照列表，每项有 snapshotSeq 和 snapshotPicUrl；出错时调用 onError 并返回 null
        /// </summary>
        public static dynamic GetSnapshots(string resId, Action<string> onError)
        {
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    return JsonConverter.Deserialize<dynamic>(client.DownloadString($"{ApiUrl}/api/courseware/{Uri.EscapeDataString(resId)}/snapshots"));
            }
            catch (Exception ex)
            {
                LogHelper.Error($"获取课件快照失败 {resId}：{ex.Message}");
                onError?.Invoke(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reports the status of RoomInfo's room; either callback may be null.
        /// </summary>
        public static void SendClassStatus(string status, Action success, Action<string> fail)
        {
            try
            {
                Post("/api/class/status", new { roomId = RoomInfo.RoomId, status });
                success?.Invoke();
            }
            catch (Exception ex)
            {
                LogHelper.Error($"上报课堂状态失败 {status}：{ex.Message}");
                fail?.Invoke(ex.Message);
            }
        }

        private static JObject Post(string path, object body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return JsonConverter.Deserialize<JObject>(client.UploadString(ApiUrl + path, JsonConverter.Serialize(body)));
            }
        }
    }
}
