// Stands in for the app's backend: the picture store (the bucket that the phone's cloud upload
// puts files into, read back at /store/img/...), the pictures it hands out by type, and plain
// stand-ins for the face and tongue analysis services (the HttpUtils constant of each endpoint is
// named beside it). The analyses look at the stored picture: what stands out from its commonest
// colour is the face (or the tongue); a blank picture shows none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Server
{
    public partial class GameServer
    {
        const string STORE = "/store/", PICTURES = "/store/img";

        readonly Dictionary<string, byte[]> storedFiles = new Dictionary<string, byte[]>();
        readonly Dictionary<string, string> typePictures = new Dictionary<string, string>();
        /// <summary>Tongue analyses by id: the picture and what was seen.</summary>
        readonly Dictionary<long, string[]> tongues = new Dictionary<long, string[]>();
        long lastAnalysisId;

        // The 106 landmarks of a face in percent of its box (x from the left, y from the top):
        // the contour's 16 points a side follow an ellipse (see Landmarks); each point named
        // "left" has its mirror named "right".
        static readonly string[] FaceTemplate = (
            "contour_chin 50 100,"
            + "left_eyebrow_left_corner 14 26,left_eyebrow_upper_left_quarter 20 21,left_eyebrow_upper_middle 27 20,"
            + "left_eyebrow_upper_right_quarter 34 21,left_eyebrow_upper_right_corner 42 23,left_eyebrow_lower_left_quarter 20 25,"
            + "left_eyebrow_lower_middle 27 24,left_eyebrow_lower_right_quarter 34 25,left_eyebrow_lower_right_corner 42 26,"
            + "left_eye_left_corner 20 38,left_eye_upper_left_quarter 25 35,left_eye_top 30 34,left_eye_upper_right_quarter 35 35,"
            + "left_eye_right_corner 40 38,left_eye_lower_right_quarter 35 40,left_eye_bottom 30 41,left_eye_lower_left_quarter 25 40,"
            + "left_eye_pupil 30 38,left_eye_center 30 38,"
            + "nose_bridge1 50 38,nose_bridge2 50 45,nose_bridge3 50 52,nose_tip 50 60,nose_middle_contour 50 66,"
            + "nose_left_contour1 45 42,nose_left_contour2 43 50,nose_left_contour3 41 57,nose_left_contour4 43 63,nose_left_contour5 47 65,"
            + "mouth_left_corner 37 77,mouth_upper_lip_left_contour1 40 74,mouth_upper_lip_left_contour2 45 72,"
            + "mouth_upper_lip_left_contour3 42 76,mouth_upper_lip_left_contour4 46 76,mouth_upper_lip_top 50 73,mouth_upper_lip_bottom 50 77,"
            + "mouth_lower_lip_left_contour1 42 78,mouth_lower_lip_left_contour2 40 81,mouth_lower_lip_left_contour3 45 83,"
            + "mouth_lower_lip_top 50 78,mouth_lower_lip_bottom 50 84").Split(',');

        void AddPictureEndpoints()
        {
            Route(STORE, StoreFile);                                    // the picture bucket (upload and read back)
            Route("/meridian/content/pictures", TypePictures);          // GET_APPTENDPIC
            Route("/meridian/inquiry/face", FaceInfo);                  // FACE_INFO
            Route("/meridian/inquiry/tongue", TongueUp);                // TONGUE_UP
        }

        /// <summary>A POST stores its json "data" (base64) at the path; a GET reads it back.</summary>
        Reply StoreFile(Request r)
        {
            if (r.Method == "POST")
            {
                storedFiles[r.Path] = Convert.FromBase64String(r.Get("data"));
                return Ok();
            }
            return storedFiles.TryGetValue(r.Path, out byte[] data) ? Content(data) : new Reply(404, CODE_FAIL, "no such file", null);
        }

        Reply TypePictures(Request r)
        {
            return Ok(r.Get("typeArr").Split(',').Select(t => typePictures.TryGetValue(t, out string path) ? path : "unknown").ToList());
        }

        /// <summary>The picture of a stored path (as the app names it, under /store/img), or null.</summary>
        Texture2D Picture(string img)
        {
            if (!storedFiles.TryGetValue(PICTURES + img, out byte[] data)) return null;
            var picture = new Texture2D(2, 2);
            return picture.LoadImage(data) ? picture : null;
        }

        /// <summary>The box (left, top, width, height; y from the top) of the pixels that stand
        /// out, or null when none does.</summary>
        static int[] Foreground(Texture2D picture)
        {
            Color32[] pixels = picture.GetPixels32();
            Color32 back = Background(pixels);
            int left = int.MaxValue, right = -1, top = int.MaxValue, bottom = -1;
            for (int i = 0; i < pixels.Length; i++)
            {
                if (!StandsOut(pixels[i], back)) continue;
                int x = i % picture.width, y = picture.height - 1 - i / picture.width;
                left = Math.Min(left, x); right = Math.Max(right, x);
                top = Math.Min(top, y); bottom = Math.Max(bottom, y);
            }
            return right < 0 ? null : new[] { left, top, right - left + 1, bottom - top + 1 };
        }

        /// <summary>The commonest colour; transparent pixels show nothing and do not count.</summary>
        static Color32 Background(Color32[] pixels)
        {
            return pixels.Where(c => c.a > 0).GroupBy(c => (c.r, c.g, c.b)).OrderByDescending(g => g.Count()).Select(g => g.First()).FirstOrDefault();
        }

        static bool StandsOut(Color32 c, Color32 back)
        {
            return c.a > 0 && Math.Abs(c.r - back.r) + Math.Abs(c.g - back.g) + Math.Abs(c.b - back.b) > 48;
        }

        /// <summary>The face service: one face where the picture has a foreground, its landmarks
        /// laid over that box; none in a blank picture. The gender is the account's sex.</summary>
        Reply FaceInfo(Request r)
        {
            Texture2D picture = Picture(r.Get("img"));
            if (picture == null) return Fail(CODE_FAIL, "图片不存在");
            int[] box = Foreground(picture);
            var faces = new List<object>();
            if (box != null)
            {
                Account account = Accounts.ByToken(r.Token);
                faces.Add(new
                {
                    face_token = Guid.NewGuid().ToString("N"),
                    face_rectangle = new { left = box[0], top = box[1], width = box[2], height = box[3] },
                    landmark = Landmarks(box),
                    attributes = new
                    {
                        // A face of 300 pixels or more is sharp enough.
                        facequality = new { threshold = 70.1, value = Math.Min(100.0, Math.Min(box[2], box[3]) / 3.0) },
                        gender = new { value = account != null && account.Sex == 1 ? "Female" : "Male" },
                        glass = new { value = "None" }
                    }
                });
            }
            var faceData = new { image_id = r.Get("img"), request_id = Guid.NewGuid().ToString("N"), time_used = 0, error_message = "", faces };
            return Ok(new { id = ++lastAnalysisId, faceData = JsonSerializer.Serialize(faceData, jsonOptions), imgFace = new[] { r.Get("img") } });
        }

        static Dictionary<string, object> Landmarks(int[] box)
        {
            var percent = new Dictionary<string, double[]>();
            for (int k = 1; k <= 16; k++)
            {
                double angle = k * Math.PI / 34;
                percent["contour_left" + k] = new[] { 50 - 50 * Math.Cos(angle), 35 + 65 * Math.Sin(angle) };
            }
            foreach (string entry in FaceTemplate)
            {
                string[] parts = entry.Split(' ');
                percent[parts[0]] = new[] { double.Parse(parts[1]), double.Parse(parts[2]) };
            }
            var landmark = new Dictionary<string, object>();
            foreach (var point in percent)
            {
                landmark[point.Key] = Pixel(box, point.Value[0], point.Value[1]);
                if (point.Key.Contains("left"))
                {
                    string mirror = point.Key.Replace("left", "\0").Replace("right", "left").Replace("\0", "right");
                    landmark[mirror] = Pixel(box, 100 - point.Value[0], point.Value[1]);
                }
            }
            return landmark;
        }

        static object Pixel(int[] box, double x, double y)
        {
            return new { x = box[0] + (int)Math.Round(box[2] * x / 100), y = box[1] + (int)Math.Round(box[3] * y / 100) };
        }

        /// <summary>The tongue service: the colour of what stands out in the picture tells the
        /// tongue's colour; a blank picture shows no tongue.</summary>
        Reply TongueUp(Request r)
        {
            Texture2D picture = Picture(r.Get("img"));
            int[] box = picture == null ? null : Foreground(picture);
            if (box == null) return Fail(CODE_FAIL, "未检测到舌头");
            Color32[] pixels = picture.GetPixels32();
            Color32 back = Background(pixels);
            double red = 0, green = 0;
            foreach (Color32 c in pixels.Where(c => StandsOut(c, back)))
            {
                red += c.r;
                green += c.g;
            }
            string des = red > green * 2 ? "舌红" : red > green * 1.3 ? "舌淡红" : "舌淡白";
            tongues[++lastAnalysisId] = new[] { r.Get("img"), des };
            return Ok(new { id = lastAnalysisId });
        }

        // Admin calls.

        /// <summary>Stores a PNG picture as the one the app is shown for a type (GET_APPTENDPIC).</summary>
        public void SetTypePicture(string type, byte[] png)
        {
            lock (gate)
            {
                typePictures[type] = "/type/" + type + ".png";
                storedFiles[PICTURES + typePictures[type]] = png;
            }
        }
    }
}
