/*
 * Checks the multiplayer layer the game builds at start: the main controller's states, the Google
 * Play controller's parsing of raw real-time messages, and the JSON world messages. Messages from
 * JsonMessageFactory are either parsed back into the JM_ classes with JsonUtility, or fed to
 * JsonMessagesManager. The manager rebuilds the objects and registers them in the static
 * WorldObjectsPool dictionaries under the sender's ids. Because those pools are static and shared,
 * the tests clear or remove their own entries before applying or checking messages.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Multiplayer;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.Spawn;
using Models;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.MultiplayerWorld;
using Multiplayer;
using Multiplayer.JsonMessages;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class MultiplayerTests
    {
        // Records what the Google Play multiplayer controller passes on to its update listener.
        private class UpdateRecorder : MPUpdateListener
        {
            /// <summary>
            /// Each callback appends a line that names the callback by letter, plus its sender, so
            /// a whole sequence compares in one assertion. The U line keeps the position and only
            /// the Y rotation.
            /// </summary>
            public readonly List<string> Received = new List<string>();

            public void SetupMultiplayerGame() { Received.Add("setup"); }

            public void UpdateReceived(string senderId, float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
            {
                Received.Add("U " + senderId + " " + posX + " " + posY + " " + posZ + " " + rotY);
            }

            public void AnimationUpdateReceived(string senderId, int animationType) { Received.Add("A " + senderId + " " + animationType); }

            public void ActionUpdateReceived(string senderId, int actionType, int targetObjectId) { Received.Add("D " + senderId); }

            public void HostInfoReceived(string senderId) { Received.Add("H " + senderId); }
        }

        /// <summary>
        /// Builds a raw message: a leading byte 1, the type character as one byte, then each
        /// float's four bytes in BitConverter's machine order. For example, Message('U', 1, 2, 3,
        /// 0, 90, 0) is 2 + 6 × 4 = 26 bytes.
        /// </summary>
        private static byte[] Message(char type, params float[] values)
        {
            var bytes = new List<byte> { 1, (byte)type };
            foreach (var value in values)
            {
                bytes.AddRange(BitConverter.GetBytes(value));
            }
            return bytes.ToArray();
        }

        [Fact]
        public void TheGameMakesItsMultiplayerManagersHostingKeepsSavingAndGooglePlayMakesNoRoom()
        {
            GameStart.ToMainMenu();
            var multiplayer = GameManager.Instance.MultiplayerManager.MainMultiplayerController;

            Assert.True(multiplayer.IsInitialized);
            Assert.NotNull(GameManager.Instance.DataManager.JsonMessagesManager);
            Assert.Equal(MultiplayerControllerState.Default, multiplayer.MpState);
            Assert.False(multiplayer.IsOnline());
            Assert.True(multiplayer.IsCanSaveGame());

            // A friends invitation through Google Play starts no local game here.
            multiplayer.GPlayMpController.StartFriendsInvitation();
            Assert.False(multiplayer.GPlayMpController.LocalMpGameWasStarted);

            // StartServer switches the state to Host, and while hosting the game is online and can
            // still be saved.
            multiplayer.StartServer();
            Assert.Equal(MultiplayerControllerState.Host, multiplayer.MpState);
            Assert.True(multiplayer.IsOnline());
            Assert.True(multiplayer.IsCanSaveGame());
        }

        [Fact]
        public void RealTimeMessagesAreReadOnlyFromKnownOtherPlayersAndInTheirExactLength()
        {
            GameStart.ToMainMenu();
            var googlePlay = GameManager.Instance.MultiplayerManager.MainMultiplayerController.GPlayMpController;
            var recorder = new UpdateRecorder();
            googlePlay.UpdateListener = recorder;
            // MyParticipantId is this device's own id. GPlayNameToCommon maps a Google Play
            // participant id to the name passed to the listener, here p2 to Bob.
            googlePlay.MyParticipantId = "me";
            googlePlay.GPlayNameToCommon["p2"] = "Bob";

            // Each of these four is dropped: a message from self, one from an unmapped sender, a U
            // message with three floats instead of six, and one holding only the leading byte.
            googlePlay.OnRealTimeMessageReceived(false, "me", Message('U', 1, 2, 3, 0, 90, 0));
            googlePlay.OnRealTimeMessageReceived(false, "stranger", Message('U', 1, 2, 3, 0, 90, 0));
            googlePlay.OnRealTimeMessageReceived(false, "p2", Message('U', 1, 2, 3));
            googlePlay.OnRealTimeMessageReceived(false, "p2", new byte[] { 1 });
            Assert.Empty(recorder.Received);

            // The accepted U message reaches the listener with the sender translated to Bob and
            // the Y rotation 90.
            googlePlay.OnRealTimeMessageReceived(false, "p2", Message('U', 1, 2, 3, 0, 90, 0));
            // An animation message carries an int instead of floats, so it is built by hand: 2
            // header bytes plus 4 for the value 7.
            var animation = new List<byte> { 1, (byte)'A' };
            animation.AddRange(BitConverter.GetBytes(7));
            googlePlay.OnRealTimeMessageReceived(false, "p2", animation.ToArray());
            // H carries no payload. The first argument marks the message as reliable, and it is
            // still delivered.
            googlePlay.OnRealTimeMessageReceived(true, "p2", new byte[] { 1, (byte)'H' });

            Assert.Equal(new[] { "U Bob 1 2 3 90", "A Bob 7", "H Bob" }, recorder.Received);
        }

        [Fact]
        public void TheWorldInformationMessagesAreWrittenAsTheJmClassesReadThem()
        {
            GameStart.ToMainMenu();
            var wood = new GameObject("wood").AddComponent<WorldItem>();
            wood.Init(FactoryManager.ItemHolderFactory.CreateItemHolder(FactoryManager.ItemBasePool.GetItem("wood"), 3));
            wood.transform.position = new Vector3(4f, 1f, -2f);
            // The pool is emptied so that the message lists only this wood, under key 12.
            WorldObjectsPool.WorldItemsPool.Clear();
            WorldObjectsPool.WorldItemsPool[12] = wood;

            // The third argument is null for world items, and CurrentFreeId then reads -1. For
            // animals it is 5, which comes back as CurrentFreeId.
            var json = FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateWorldItem",
                new List<WorldItem>(WorldObjectsPool.WorldItemsPool.Values), null);
            var message = JsonUtility.FromJson<JM_CreateWorldItem>(json);

            Assert.Equal("JM_CreateWorldItem", message.MessageType);
            Assert.Equal(-1, message.CurrentFreeId);
            var item = Assert.Single(message.Items);
            // The wood's GlobalItemId is its pool key 12 and its amount is 3. Durability reads 100
            // although none was set.
            Assert.Equal(("wood", 12, 3, 100), (item.ItemId, item.GlobalItemId, item.ItemAmount, item.Durability));
            Assert.Equal((4f, 1f, -2f), (item.PosX, item.PosY, item.PosZ));

            var animals = JsonUtility.FromJson<JM_CreateAnimals>(FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateAnimals", null, 5));
            Assert.Equal(("JM_CreateAnimals", 5), (animals.MessageType, animals.CurrentFreeId));
            Assert.Empty(animals.Animals);
            // A message type the factory does not know builds nothing and returns null.
            Assert.Null(FactoryManager.JsonMessageFactory.BuildMessage("JM_Unknown", null, null));
            WorldObjectsPool.WorldItemsPool.Clear();
        }

        // What one game's factory writes about its world item, placed oven and tree, another game's JsonMessagesManager
        // puts into its own world through its own managers, under the sender's ids.
        [Fact]
        public void TheWorldMessagesOfOneGameAreAppliedByTheOthersManagersUnderTheSameIds()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            // The wood is made at condition 0.5 so the received copy's condition can be checked as
            // well.
            var wood = level.ItemCreationManager.WorldItemObjectCreator.CreateWorldItem(FactoryManager.ItemHolderFactory.CreateItemHolder(
                FactoryManager.ItemBasePool.GetItem("wood"), 3, 0.5f), new Vector3(4f, 1f, -2f), Vector3.zero);
            WorldObjectsPool.WorldItemsPool[12] = wood;
            var oven = level.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(
                FactoryManager.ItemBasePool.GetItem("oven"), new Vector3(1f, 0f, 5f), new Vector3(0f, 90f, 0f));
            // The tree is spawned through a placer so it is a real ResourceProducer. Its GlobalId
            // is then set to 7 by hand, the id the message will carry.
            var placer = new ResourceProducerWorldPlacer { RootObject = new GameObject("zone"), ProducerType = "tree", Position = new Vector3(2, 0, 2) };
            placer.InitSaveModel();
            placer.SpawnObject();
            var tree = placer.RootObject.GetComponentInChildren<ResourceProducer>();
            tree.GlobalId = 7;
            var ovenId = oven.GlobalId;
            var messages = new[]
            {
                FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateWorldItem", new List<WorldItem> { wood }, null),
                FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateInteractiveItem",
                    new Dictionary<IBaseInteractive, ItemBase> { { oven.GetComponent<IBaseInteractive>(), oven.BaseItem } }, null),
                FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateResourceSpawner", new List<ResourceProducer> { tree }, null)
            };
            // The wood and oven leave the pools before the messages are applied, so the entries
            // found afterwards can only have been made by the messages.
            WorldObjectsPool.RemoveWorldItem(12);
            WorldObjectsPool.RemoveGroundPlacedItem(ovenId);

            // Each message is applied as if another game had sent it.
            foreach (var message in messages) GameManager.Instance.DataManager.JsonMessagesManager.JsonMessageReceived(message);

            var item = WorldObjectsPool.WorldItemsPool[12];
            Assert.Equal(("wood", 3, 0.5f, new Vector3(4f, 1f, -2f)), (item.ItemType, item.ItemHolder.Amount, item.ItemHolder.Condition, item.transform.position));
            var placed = WorldObjectsPool.InteractiveObjectsPool[ovenId];
            Assert.NotSame(oven, placed);
            // The Y angle is rounded because eulerAngles read back from a rotation carry float
            // error, for example 89.99998 instead of 90.
            Assert.Equal(("oven", new Vector3(1f, 0f, 5f), 90f), (placed.BaseItem.Names[0], placed.transform.position, Mathf.Round(placed.transform.eulerAngles.y)));
            var spawner = WorldObjectsPool.ResourceSpawnersPool[7];
            Assert.NotSame(tree, spawner);
            Assert.Equal((ResourceProducerType.Tree, tree.ProductSize, new Vector3(2, 0, 2)), (spawner.ProducerType, spawner.ProductSize, spawner.transform.position));
        }

        // Remove messages take the objects out of the world by their ids; a message of no known type is logged as an error.
        [Fact]
        public void RemoveMessagesTakeTheObjectsOutByIdAndAnUnknownMessageIsAnError()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var wood = level.ItemCreationManager.WorldItemObjectCreator.CreateWorldItem(FactoryManager.ItemHolderFactory.CreateItemHolder(
                FactoryManager.ItemBasePool.GetItem("wood"), 1), Vector3.zero, Vector3.zero);
            WorldObjectsPool.WorldItemsPool[5] = wood;
            var oven = level.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(
                FactoryManager.ItemBasePool.GetItem("oven"), Vector3.zero, Vector3.zero);
            var manager = GameManager.Instance.DataManager.JsonMessagesManager;
            // The log is open only around the three messages, so it collects just what they
            // report.
            var log = new ErrorLog();
            manager.JsonMessageReceived("{\"MessageType\":\"JM_RemoveWorldItem\",\"ItemIds\":[5]}");
            manager.JsonMessageReceived("{\"MessageType\":\"JM_RemoveInteractiveItem\",\"ItemIds\":[" + oven.GlobalId + "]}");
            manager.JsonMessageReceived("{\"MessageType\":\"JM_Teleport\"}");
            log.Dispose();
            // One frame runs before the checks so the removal completes. The later null test uses
            // Unity's overloaded ==, which is true for destroyed objects.
            Engine.RunFrame();

            Assert.False(WorldObjectsPool.WorldItemsPool.ContainsKey(5));
            Assert.False(WorldObjectsPool.InteractiveObjectsPool.ContainsKey(oven.GlobalId));
            Assert.True(wood == null && oven == null);
            Assert.Equal(new[] { "[JsonMessagesManager] unknown message type JM_Teleport" }, log.Errors);
        }
    }
}
