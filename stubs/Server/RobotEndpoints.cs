// Stands in for the chat robot the app asks when nothing else answers a spoken question: a reply
// built from the words sent, in the robot service's own shape (not the backend's errorCode shape).
using System.Text;
using System.Text.Json;

namespace Server
{
    public partial class GameServer
    {
        void AddRobotEndpoints()
        {
            Route("/meridian/robot/chat", RobotChat);                    // ROBOT_REQUEST
        }

        Reply RobotChat(Request r)
        {
            string text = "";
            using (JsonDocument body = JsonDocument.Parse(r.Body))
            {
                text = body.RootElement.GetProperty("perception").GetProperty("inputText").GetProperty("text").GetString();
            }
            string answer = "您问的是“" + text + "”。这个问题我还不会，您可以说出穴位、病名，或说“体质测试”。";
            var reply = new { intent = new { code = 10004 }, results = new[] { new { values = new { text = answer } } } };
            return Content(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, jsonOptions)));
        }
    }
}
