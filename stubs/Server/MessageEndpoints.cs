// Stands in for the app's backend: the messages pushed to each user and the adverts (the HttpUtils
// constant of each endpoint is named beside it). Both are what the backend's operator puts in:
// a test's admin call (AddMessage, AddAdvert) or the server's --message and --advert options.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server
{
    public partial class GameServer
    {
        /// <summary>A message to one user, in the shape of the app's PushMessage.</summary>
        public class Message
        {
            public long id;
            public long time;
            public string userId;
            public string title;
            public string content;
            public bool isRead;
        }

        /// <summary>An advert, in the shape of the app's HAdvertiseAppLogin; its picture is in the
        /// picture store at img.</summary>
        public class Advert
        {
            public int id;
            public string typeApk = "A";
            public string type;
            public string name;
            public string intro;
            public string img;
        }

        public readonly List<Message> Messages = new List<Message>();
        public readonly List<Advert> Adverts = new List<Advert>();
        long lastMessageId;

        void AddMessageEndpoints()
        {
            Route("/meridian/push/list", r => Ok(MessagesOf(r.Get("openId")).Skip(int.Parse(r.Get("start")))
                .Take(int.Parse(r.Get("end")) - int.Parse(r.Get("start")) + 1).ToList()));        // GET_PUSH_LIST
            Route("/meridian/push/read", ReadMessage);                                           // SIGN_PUSH_READ
            Route("/meridian/push/delete", DeleteMessages);                                      // DELETE_PUSHINFO
            Route("/meridian/push/unread", (r, a) => Ok(MessagesOf(a.Id.ToString()).Count(m => !m.isRead)));  // GET_IS_UNREAD
            Route("/meridian/content/ads", r => Ok(Adverts.Where(ad => ad.typeApk == r.Get("typeApk")).ToList()));  // GET_ADS
            Route("/meridian/content/adverts", r => Ok(Adverts.Where(ad => ad.type == r.Get("type")).ToList()));    // GET_ADVERT
            Route("/meridian/push/adverts", r => Ok(Adverts.Where(ad => ad.typeApk == r.Get("typeApk"))
                .Select(ad => new { ad.id, ad.name, ad.intro, imgUrl = r.BaseUrl + PICTURES + ad.img }).ToList()));  // GET_PUSH_ADVERT_LIST
        }

        /// <summary>A user's messages, the newest first.</summary>
        IEnumerable<Message> MessagesOf(string userId)
        {
            return Messages.Where(m => m.userId == userId).Reverse();
        }

        Reply ReadMessage(Request r)
        {
            Message message = MessagesOf(r.Get("openId")).FirstOrDefault(m => m.id.ToString() == r.Get("id"));
            if (message == null) return Fail(CODE_FAIL, "消息不存在");
            message.isRead = true;
            return Ok();
        }

        /// <summary>ids is a json array of ids, or -1 for all the user's messages.</summary>
        Reply DeleteMessages(Request r)
        {
            string ids = r.Get("ids");
            List<long> chosen = ids == "-1" ? null : JsonSerializer.Deserialize<List<long>>(ids);
            Messages.RemoveAll(m => m.userId == r.Get("openId") && (chosen == null || chosen.Contains(m.id)));
            return Ok();
        }

        // Admin calls.

        /// <summary>Sends a message to an account.</summary>
        public Message AddMessage(Account to, string title, string content)
        {
            lock (gate)
            {
                var message = new Message { id = ++lastMessageId, time = NowMs(), userId = to.Id.ToString(), title = title, content = content };
                Messages.Add(message);
                return message;
            }
        }

        /// <summary>Puts up an advert of a type with its PNG picture.</summary>
        public Advert AddAdvert(string type, string name, string intro, byte[] png)
        {
            lock (gate)
            {
                var advert = new Advert { id = Adverts.Count + 1, type = type, name = name, intro = intro };
                advert.img = "/advert/" + advert.id + ".png";
                storedFiles[PICTURES + advert.img] = png;
                Adverts.Add(advert);
                return advert;
            }
        }
    }
}
