// Stands in for the app's backend: starts GameServer on the port of the GAME_SERVER setting
// (default 8780) and runs until stopped.
//   dotnet run --project stubs/Server [-- --account PHONE:PASSWORD[:TOKEN] ... --picture TYPE:FILE ...
//   --required-version N]
// Each --account adds an account at start (there is no sign-up endpoint yet) and prints its token;
// each --picture stores a PNG file as the picture the app is shown for a type (GET_APPTENDPIC);
// each --message PHONE:TITLE:CONTENT sends a message to an account added before it, and each
// --advert TYPE:NAME:INTRO:FILE puts up an advert with a PNG picture; --required-version N is the
// lowest app version that may run (CHECK_VERSION).
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new GameServer { PrintRequests = true };
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--picture")
                {
                    string[] picture = args[++i].Split(':');
                    server.SetTypePicture(picture[0], System.IO.File.ReadAllBytes(picture[1]));
                }
                if (args[i] == "--message")
                {
                    string[] message = args[++i].Split(':', 3);
                    server.AddMessage(server.Accounts.ByPhone(message[0]), message[1], message[2]);
                }
                if (args[i] == "--advert")
                {
                    string[] advert = args[++i].Split(':', 4);
                    server.AddAdvert(advert[0], advert[1], advert[2], System.IO.File.ReadAllBytes(advert[3]));
                }
                if (args[i] == "--required-version") server.RequiredVersion = int.Parse(args[++i]);
                if (args[i] != "--account") continue;
                string[] parts = args[++i].Split(':');
                Account account = server.AddAccount(parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : null);
                Console.WriteLine("account " + account.Phone + " token " + account.Token);
            }
            int port = server.Start(GameServer.SettingPort());
            Console.WriteLine("backend stand-in listening on http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
