using System;
using System.Collections.Generic;
using System.IO;
using Player;
using Server;
using UIFramework;
using UnityEngine;

/// <summary>A fresh start of the app in the Player's host, on a temporary data folder, with the
/// backend stand-in in-process on a free loopback port.</summary>
public sealed class Session
{
    public readonly GameServer Server = new GameServer();
    public Host Host;

    public Session()
    {
        EngineLoop.Reset();
        ContextManager.Instance.ClearStack();
        UIManager.Instance.ClearUIDic();
        UIMsgDialog.OnClickOkAction = null;
        UIMsgDialog.OnClickCancelAction = null;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        GlobalInfo.Instance.Init();
        ModuleManager.Instance.SetModuleKeyList(new List<string>(), true);
        ModuleManager.Instance.SetModuleUserList(new List<string>(), true);
        Environment.SetEnvironmentVariable(GameServer.SERVER_SETTING, "http://127.0.0.1:" + Server.Start(0));
    }

    /// <summary>An account the backend knows, whose token the app saved at an earlier login.</summary>
    public Account SignedIn(string phone, string password)
    {
        Account account = Server.AddAccount(phone, password, "tok-" + phone);
        PreferUtils.SetString("token", account.Token);
        return account;
    }

    public Host Launch()
    {
        Host = new Host();
        Host.Start();
        return Host;
    }

    public static Host Start() { return new Session().Launch(); }
}
