using System.Collections.Generic;
using System.Linq;
using Mana.Framework.RealtimeNetwork;
using Mana.GameComponent.BattleNetwork;
using Mana.Model.Battle;
using UnityEngine;
using Xunit;
using static Mana.Tests.Battle.BattleMasterData;

namespace Mana.Tests.BattleScene
{
    /// <summary>
    /// A VS battle's commands over the realtime stand-in: two connections in one process, each with the network and
    /// the BattleMessageHandler that the VS mode sets up (NetworkFactory, SetListener), in one room. The acting player's
    /// guardian power and turn ends go out through its handler as RPCs; the other connection's handler receives them
    /// and applies them through the battle scene's controller, whose rules engine ends the battle.
    /// </summary>
    [Collection("Battle")]
    public class VsNetworkTests
    {
        /// <summary>What the connection tells the VS mode, written down.</summary>
        private sealed class Recorder : IMessageHandlerDelegate
        {
            public readonly List<string> Events = new List<string>();
            public void OnConnected() { Events.Add("connected"); }
            public void OnCreatedRoom() { Events.Add("createdRoom"); }
            public void OnRandomJoinFailed() { Events.Add("randomJoinFailed"); }
            public void OnFixedJoinFailed(int errorCode) { Events.Add("fixedJoinFailed"); }
            public void OnMatchingSucceeded(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId) { }
            public void OnPlayerConnected() { Events.Add("playerConnected"); }
            public void OnJoinedRoom() { Events.Add("joinedRoom"); }
            public void OnWaitingSyncUserCollection() { }
            public void OnLeftRoom() { Events.Add("leftRoom"); }
            public void OnJoinedLobby() { Events.Add("joinedLobby"); }
            public void OnError(ServerError errorType) { Events.Add("error " + errorType); }
            public Dictionary<string, object> GetMessageParams() { return null; }
        }

        private static BattleMessageHandler _Connect(PhotonClient client, Recorder recorder)
        {
            PhotonNetwork.Client = client;
            var network = NetworkFactory.Create(new NetworkFactory.Config { ApplicationId = "vs-test" });
            network.SetListener<BattleMessageHandler>();
            var handler = network.GetListener<BattleMessageHandler>();
            handler.SetDelegate(recorder);
            network.Connect(string.Empty);
            return handler;
        }

        [Fact]
        public void VsCommands_SentByOnePlayer_AppliedOnTheOthersBoard()
        {
            var scene = BattleScene.Start(
                Enumerable.Repeat(new[] { Soldier, Giant, Bolt }, 6).SelectMany(cards => cards).ToArray(),
                Enumerable.Repeat(new[] { Soldier, Soldier, Giant }, 6).SelectMany(cards => cards).ToArray(),
                selfLife: 20, cpuLife: 3);
            PhotonServer.Reset();
            var sender = new PhotonClient();
            var receiver = new PhotonClient();
            var senderEvents = new Recorder();
            var receiverEvents = new Recorder();
            // Each device finds or makes its own view object; in one process the sender's is set aside meanwhile.
            var senderHandler = _Connect(sender, senderEvents);
            senderHandler.gameObject.SetActive(false);
            var receiverHandler = _Connect(receiver, receiverEvents);
            senderHandler.gameObject.SetActive(true);
            EngineLoop.RunFrames(2);
            PhotonNetwork.Client = sender;
            PhotonNetwork.CreateRoom("vs");
            EngineLoop.RunFrames(2);
            PhotonNetwork.Client = receiver;
            PhotonNetwork.JoinRoom("vs");
            EngineLoop.RunFrames(2);
            Assert.True(senderHandler.InRoom());
            Assert.Contains("connected", senderEvents.Events);
            Assert.Contains("playerConnected", senderEvents.Events);
            Assert.Contains("joinedRoom", receiverEvents.Events);

            var sent = new List<string>();
            uint actedTurn = 0;
            EngineLoop.AfterUpdate += () =>
            {
                var info = scene.BattleInfo;
                if (scene.StateName == "main" && info != null && info.IsSelfTurn() && actedTurn != info.Turn && scene.SceneController.ViewCommandCount() == 0)
                {
                    actedTurn = info.Turn;
                    PhotonNetwork.Client = sender;
                    senderHandler.UseHeroPower(info.SelfUser.UserId, new BattleTargetInfo(info.SelfUser.UserId, info.OpponentUser.UserId));
                    senderHandler.TurnEnd(info.SelfUser.UserId, false);
                    sent.Add("turn " + info.Turn + ": guardian power, turn end");
                }
            };

            EngineLoop.RunUntil(() => scene.StateName == "result", 6000);

            var battleInfo = scene.BattleInfo;
            Assert.Equal("result", scene.StateName);
            Assert.True(sent.Count >= 3);
            // Three points of the guardian power, one a turn, each sent over the network: the rules engine ended it.
            Assert.True(battleInfo.IsGameOver);
            Assert.True(battleInfo.OpponentUser.IsDead());
            Assert.False(battleInfo.SelfUser.IsDead());
            Assert.DoesNotContain(senderEvents.Events.Concat(receiverEvents.Events), e => e.StartsWith("error"));
        }
    }
}
