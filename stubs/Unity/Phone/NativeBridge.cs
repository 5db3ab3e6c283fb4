// Stands in for the phone's native side of the app (the Java class the scripts reach through
// AndroidJavaClass): a device id kept in the app's data folder, the install channel, no wifi
// proxy, the cloud upload (into the backend stand-in), text to speech and a web view (both print
// what they are given), the location (no compass), and the payment SDKs (Alipay, WeChat Pay), which take no payment and
// answer unpaid. Answers that the native side sends later go back as UnitySendMessage, on the
// frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using LitJson;
using UnityEngine.Networking;
using com.unity3d.player;

namespace com.acupoint.app
{
    public static class NativeBridge
    {
        private static string uploadToken, uploadUrl, uploadBucket, sounderName, composed = "";
        private static readonly HttpClient http = new HttpClient();

        // Who waits for the answer of each upload tag: the object and its method.
        private static readonly Dictionary<string, string[]> uploadAnswers = new Dictionary<string, string[]>
        {
            { "face", new[] { "PhotoView", "OnUploadHeadSuccess" } },
            { "tongue", new[] { "PhotoView", "OnUploadTongueSuccess" } },
            { "faceCut", new[] { "PhotoView", "OnUploadCutFaceSuccess" } },
            { "face_child", new[] { "PhotoChildView", "OnUploadHeadSuccess" } },
            { "tongue_child", new[] { "PhotoChildView", "OnUploadTongueSuccess" } },
            { "face_yi", new[] { "yiDetectView", "OnUploadHeadSuccess" } }
        };

        public static string getUDID()
        {
            string file = Path.Combine(UnityEngine.Application.persistentDataPath, "device_id");
            if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(file);
        }

        public static string getChannel() { return "android"; }

        public static bool checkWifiProxy() { return false; }

        public static void initTxUpload(string token, string diffTime, string loginUrl, string appId, string region, string bucket, string url)
        {
            uploadToken = token;
            uploadUrl = url;
            uploadBucket = bucket;
        }

        public static void changeUploadConfig(string token, string diffTime, string loginUrl, string url)
        {
            uploadToken = token;
            uploadUrl = url;
        }

        public static void checkApplePay(string userId) { }

        /// <summary>Alipay's SDK, handed the signed order string. Nobody pays here, so it answers the
        /// recharge screen that the order it names was not paid.</summary>
        public static void aliPay(string orderInfo)
        {
            string order = Array.Find(orderInfo.Split('&'), p => p.StartsWith("out_trade_no="));
            PayUnpaid(order == null ? "" : order.Substring("out_trade_no=".Length));
        }

        /// <summary>WeChat's SDK, handed the signed prepay order: answers as aliPay.</summary>
        public static void weChatPay(string appId, string partnerId, string prepayId, string package, string nonceStr, string timeStamp, string sign)
        {
            PayUnpaid(prepayId);
        }

        private static void PayUnpaid(string order)
        {
            UnityPlayer.UnitySendMessage("CurrencyView", "ApplePayFail", "订单" + order + "未支付");
        }

        public static void setSounderName(string name) { sounderName = name; }

        public static void showWebView(string url) { Console.WriteLine("web view: " + url); }

        public static void showHtml(string url) { Console.WriteLine("web view: " + url); }

        /// <summary>The cloud upload: the file goes into the bucket's folder road on the upload host
        /// (the backend stand-in) under a new name, which is the answer sent to the tag's receiver
        /// once the file is stored.</summary>
        public static void uploadDiffPic(string road, string path, string tag)
        {
            string name = Guid.NewGuid().ToString("N") + Path.GetExtension(path);
            string url = new Uri(uploadUrl).GetLeftPart(UriPartial.Authority) + "/" + uploadBucket + road + name;
            string body = JsonMapper.ToJson(new Dictionary<string, string> { { "data", Convert.ToBase64String(File.ReadAllBytes(path)) } });
            string[] answer = uploadAnswers[tag];
            RequestTracker.InFlight++;
            http.PostAsync(url, new StringContent(body)).ContinueWith(sent =>
            {
                bool stored = sent.Status == TaskStatus.RanToCompletion && sent.Result.IsSuccessStatusCode;
                if (stored) UnityPlayer.UnitySendMessage(answer[0], answer[1], name);
                UnityEngine.EngineLoop.Post(() =>
                {
                    RequestTracker.InFlight--;
                    if (!stored) UnityEngine.Debug.LogWarning("upload failed: " + road + name);
                });
            });
        }

        /// <summary>Text to speech: the doctor's video speaks the text; here it is printed.</summary>
        public static void startCompose(string text)
        {
            composed = text;
            Console.WriteLine("speech: " + text);
        }

        /// <summary>The position sensor and the location: this machine has no compass, so no heading
        /// comes; the phone's place (the setting GAME_LOCATION, "province#city#district", else
        /// Guangzhou's Tianhe district) goes to the Yi screen.</summary>
        public static void startPositionAngle()
        {
            UnityPlayer.UnitySendMessage("YiInquiryView", "GetCurLocation", Environment.GetEnvironmentVariable("GAME_LOCATION") ?? "广东省#广州市#天河区");
        }

        public static void stopPositionAngle() { }

        public static void stopCombineVideo() { }

        private static bool listening;

        /// <summary>The microphone's permission: granted on this phone.</summary>
        public static void checkAuthInfo(string type) { }

        /// <summary>The speech recogniser starts listening and tells the recording panel (object
        /// "recordUI") so.</summary>
        public static void startRecord()
        {
            listening = true;
            UnityPlayer.UnitySendMessage("recordUI", "StartRecord", "");
        }

        /// <summary>The speech recogniser hears text (the host's `say`): while it listens, the
        /// recording panel gets an error when nothing was heard, else the end of its listening
        /// and then the text, together (the order of RecordUIScript.waitme).</summary>
        public static void Hear(string text)
        {
            if (!listening) { Console.WriteLine("(not listening)"); return; }
            listening = false;
            if (text.Length == 0) UnityPlayer.UnitySendMessage("recordUI", "RecordError", text);
            else UnityPlayer.UnitySendMessages("recordUI", ("StopRecord", ""), ("HandleResult", text));
        }

        /// <summary>Speaks the last composed text again.</summary>
        public static void playCombineVideo() { Console.WriteLine("speech: " + composed); }
    }
}
