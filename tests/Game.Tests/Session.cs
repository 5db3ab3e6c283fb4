using System;
using System.IO;
using Player;
using UIFramework;
using UnityEngine;

/// <summary>A fresh start of the app in the Player's host, on a temporary data folder.</summary>
public static class Session
{
    public static Host Start()
    {
        EngineLoop.Reset();
        ContextManager.Instance.ClearStack();
        UIManager.Instance.ClearUIDic();
        UserManager.Instance.Init();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        var host = new Host();
        host.Start();
        return host;
    }
}
