using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UniFramework;
using UniFramework.Utils;
using Xunit;

// The stand-in engine and the game's singletons are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Puts the stand-in engine and the game's static state back to a fresh start, as a new
    /// launch of the app would find it, with saves in a new folder.
    /// </summary>
    public static class Harness
    {
        public static string Reset(string dataDir = null)
        {
            dataDir ??= Path.Combine(Path.GetTempPath(), "brickgame-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            EngineLoop.Reset(dataDir);
            ModuleSystem.Shutdown();
            var table = typeof(EventDispatcher).GetField("m_EventTable", BindingFlags.Static | BindingFlags.NonPublic);
            ((System.Collections.IDictionary)table.GetValue(null)).Clear();
            foreach (var f in typeof(BrickGame.ConfigMgr).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                (f.GetValue(null) as System.Collections.IDictionary)?.Clear();
            // The SDK's callbacks are static: drop those an earlier start added.
            foreach (var t in new[] { typeof(SDK.Ad.AdMgr), typeof(SDK.Purchase.PurchaseMgr), typeof(SDK.Login.LoginMgr), typeof(SDK.Common.NativeMgr), typeof(BrickGame.SDKManager) })
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
                    else if (f.GetValue(null) is UnityEngine.Events.UnityEvent e) e.RemoveAllListeners();
                    else if (f.Name == "ON_AD_CALL_BACK_DICT") ((System.Collections.IDictionary)f.GetValue(null)).Clear();
            foreach (var asm in new[] { typeof(ModuleSystem).Assembly, typeof(GameApp).Assembly })
                foreach (var t in asm.GetTypes().Where(t => !t.IsAbstract && !t.ContainsGenericParameters))
                    for (var b = t.BaseType; b != null; b = b.BaseType)
                        if (b.IsGenericType && (b.GetGenericTypeDefinition() == typeof(SingleInstance<>) || b.GetGenericTypeDefinition() == typeof(SingleMonoInstance<>)))
                            b.GetField("m_Instance", BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
            return dataDir;
        }

        /// <summary>Starts the game as the launcher does and runs frames until Home is up.</summary>
        public static GameApp StartGame()
        {
            var app = new GameObject("GameApp").AddComponent<GameApp>();
            EngineLoop.RunSeconds(2f);
            return app;
        }
    }
}
