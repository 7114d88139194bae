using System.Linq;
using TeldaRel.Transaction;
using UniRx;
using UnityEngine;
using Xunit;

namespace Mana.Tests.Services
{
    /// <summary>
    /// A player on the game server stand-in, as the game starts one: logged in, the player data tables read from
    /// the server into the heap. Answers come on the next frames, so waiting runs the engine loop.
    /// </summary>
    internal static class ServerSession
    {
        public static string[] PlayerDataKeys()
        {
            return TransactionSetting.PlayerClassFullNames
                .Select(name => name.Substring(name.LastIndexOf('.') + 1) + TransactionSetting.PlayerClassPrefix)
                .ToArray();
        }

        /// <summary>A new player, logged in, with the player tables loaded (empty).</summary>
        public static uint NewPlayer()
        {
            EngineLoop.Reset();
            SakashoServer.Reset();
            var playerId = SakashoServer.Login();
            LoadPlayerData();
            return playerId;
        }

        /// <summary>Reads the player's tables from the server again (what a later start of the game sees).</summary>
        public static void LoadPlayerData()
        {
            Wait(HeapManager.CreateLoadPlayerDataJob(PlayerDataKeys(), "LoadPlayerData"));
        }

        /// <summary>Runs frames until the observable ends; returns its last value or throws its error.</summary>
        public static T Wait<T>(IObservable<T> observable)
        {
            T result = default(T);
            System.Exception error = null;
            bool done = false;
            observable.Subscribe(value => result = value, e => { error = e; done = true; }, () => done = true);
            EngineLoop.RunUntil(() => done, 100);
            Assert.True(done, "no answer from the server stand-in");
            if (error != null)
            {
                throw error;
            }
            return result;
        }
    }
}
