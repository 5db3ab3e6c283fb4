// Stands in for the phone's native side of the app (the Java class the scripts reach through
// AndroidJavaClass): a device id kept in the app's data folder, the install channel, no wifi
// proxy, the cloud upload settings, and a web view that prints the address it is given. Answers
// that the native side sends later go back as UnitySendMessage, on the frame loop.
using System;
using System.IO;

namespace com.acupoint.app
{
    public static class NativeBridge
    {
        private static string uploadToken, uploadUrl, sounderName;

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
        }

        public static void changeUploadConfig(string token, string diffTime, string loginUrl, string url)
        {
            uploadToken = token;
            uploadUrl = url;
        }

        public static void checkApplePay(string userId) { }

        public static void setSounderName(string name) { sounderName = name; }

        public static void showWebView(string url) { Console.WriteLine("web view: " + url); }

        public static void showHtml(string url) { Console.WriteLine("web view: " + url); }
    }
}
