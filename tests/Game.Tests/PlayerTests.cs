using System.Linq;
using Controllers;
using Controllers.GameScenesManagement;
using Controllers.InventoryData;
using Controllers.World.Base;
using Controllers.Characters.PlayerControllers;
using Models.PlayerItems;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.Map;
using Models;
using Models.PlayerStats;
using UI.GameUi;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The player's global part (live stats, skills and level, inbox, craft) with the shipped PlayerStats.json.
    // The game adds its GlobalWorldController at start but never runs its Initialize (that needs the global map view
    // of a scene), so the player is built here as that Initialize builds it, on the world controller the game created.
    public class PlayerTests
    {
        private class Messages : IModelViewSubscriber
        {
            public int Deaths;

            public void OnNewMessage(string type, object body = null)
            {
                if (type == "on_player_death")
                {
                    Deaths++;
                }
            }
        }

        private static GlobalPlayerController NewPlayer()
        {
            GameStart.ToMainMenu();
            return new GlobalPlayerController(GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController);
        }

        // Frames of game time, the player ticked each frame as GlobalWorldController.Update does.
        private static void Frames(GlobalPlayerController player, float seconds)
        {
            // The 0.001 margin stops float rounding from adding a frame. For example, 300 deltas
            // of 1/30 s can sum to just under 10 and would otherwise run a 301st frame.
            for (float t = 0; t < seconds - 0.001f; t += Time.deltaTime)
            {
                Engine.RunFrame();
                // The player is ticked after the frame, with that frame's delta.
                player.ManualUpdate(Time.deltaTime);
            }
        }

        private static void Mine(int amount)
        {
            EventBus.Instance.Publish(Topic.OnResourceMining, new ResourceMiningMessage(FactoryManager.ItemBasePool.GetItem("wood"), amount));
        }

        [Fact]
        public void LiveStatsRunWithGameTimeAndDamageLowersHealth()
        {
            var player = NewPlayer();
            var stats = player.PlayerStatsController.LiveStats;

            Frames(player, 10f);
            // After 10 s, hunger is 3000 − 0.84 × 10 = 2991.6, thirst is 3000 − 5.6 = 2994.4 and
            // energy is 100 − 0.6 = 99.4, each checked to one decimal.
            Assert.Equal(3000 - 0.84f * 10, stats.Hunger.CurrentValue, 1);
            Assert.Equal(3000 - 0.56f * 10, stats.Thirst.CurrentValue, 1);
            Assert.Equal(100 - 0.06f * 10, stats.Energy.CurrentValue, 1);
            Assert.Equal(100f, stats.Health.CurrentValue);

            player.PlayerStatsController.IsUnderWater = true;
            Frames(player, 5f);
            // Oxygen falls from 100 to 80 in 5 s, which is 4 a second under water.
            Assert.Equal(80f, stats.O2Level.CurrentValue, 1);

            player.PlayerStatsController.MakeDamage(30f);
            // Without armour, the damage is taken in full: 100 − 30.
            Assert.Equal(70f, stats.Health.CurrentValue);
        }

        [Fact]
        public void EmptyStatsDrainHealthUntilDeathAfterWhichTheStatsStop()
        {
            var player = NewPlayer();
            var stats = player.PlayerStatsController.LiveStats;
            var messages = new Messages();
            player.ModelViewEventLink.Subscribe(messages);
            PlayerStatState hungerState = PlayerStatState.Normal;
            stats.Hunger.OnStateChange = state => hungerState = state;

            // at or below its low value a stat turns Low, above it Normal again, at its minimum Zero
            stats.Hunger.CurrentValue = 600;
            Assert.Equal(PlayerStatState.Low, hungerState);
            stats.Hunger.UpdateStat(1);
            Assert.Equal(PlayerStatState.Normal, hungerState);

            // starving takes 15% of health a minute, thirst 10%; out of the water the oxygen refills
            stats.Hunger.CurrentValue = 0;
            stats.Thirst.CurrentValue = 0;
            stats.O2Level.CurrentValue = 50;
            // One 60 s update at zero hunger and thirst takes 15 + 10 health, leaving 75, and
            // refills the oxygen from 50 to 100.
            player.ManualUpdate(60f);
            Assert.Equal(PlayerStatState.Zero, hungerState);
            Assert.Equal(75f, stats.Health.CurrentValue, 1);
            Assert.Equal(100f, stats.O2Level.CurrentValue);

            // without oxygen the player dies: the death is announced once and the dead player's stats stop
            player.PlayerStatsController.IsUnderWater = true;
            stats.O2Level.CurrentValue = 0;
            // 15 s without oxygen takes the remaining 75 health.
            player.ManualUpdate(15f);
            Assert.True(stats.IsDead);
            Assert.Equal(0f, stats.Health.CurrentValue);
            Assert.Equal(1, messages.Deaths);
            Assert.False(player.PlayerStatsController.IsPlayerActive());
            stats.Energy.CurrentValue = 50;
            // A dead player's stats stay frozen, so energy keeps its 50 after 100 s.
            player.ManualUpdate(100f);
            Assert.Equal(50f, stats.Energy.CurrentValue);
            // Damage to a dead player returns false and announces no second death.
            Assert.False(stats.MakeDamage(10f));
            Assert.Equal(1, messages.Deaths);

            // worn armour resists half its resistance of the damage; damage that reaches zero kills at zero health
            var other = new GlobalPlayerController(GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController);
            other.ModelViewEventLink.Subscribe(messages);
            other.InventoryController.InitializeDefault();
            other.PlayerStatsController.EquipmentStats.Initialize(other);
            other.InventoryController.PlayerInventory.EquipmentInventory.Add(FactoryManager.ItemHolderFactory.GetItem("cloth_vest"));
            other.PlayerStatsController.MakeDamage(40f);
            // 40 × 0.95 = 38, so health falls from 100 to 62.
            Assert.Equal(100f - 40f * 0.95f, other.PlayerStatsController.LiveStats.Health.CurrentValue, 3);
            // 250 exceeds the remaining 62; health stops at 0 and the player dies.
            other.PlayerStatsController.MakeDamage(250f);
            Assert.True(other.PlayerStatsController.LiveStats.IsDead);
            Assert.Equal(0f, other.PlayerStatsController.LiveStats.Health.CurrentValue);
            // Both players report to the same subscriber, so the two deaths add up to 2.
            Assert.Equal(2, messages.Deaths);
        }

        [Fact]
        public void MiningExperienceRaisesTheLevelWithSkillPointsAndRewards()
        {
            var player = NewPlayer();
            var skills = player.PlayerSkillsController;

            // 67 wood at 1.5 experience each is 100.5. Level 2 takes 100, leaving 0.5 of the 250
            // that level 3 needs, so progress is 0.5 / 250 = 0.002.
            Mine(67);
            Assert.Equal(2, skills.PlayerLevel);
            Assert.Equal(1, skills.FreeSkillPoints);
            Assert.Equal(0.5f, skills.PlayerExperience, 3);
            Assert.Equal(0.5f / 250, skills.GetNextLevelProgress(), 5);

            // 0.5 + 167 × 1.5 = 251 reaches the 250 for level 3, and that level's medkit goes to
            // the inbox.
            Mine(167);
            Assert.Equal(3, skills.PlayerLevel);
            Assert.Equal(2, skills.FreeSkillPoints);
            Assert.Equal(1, player.InboxController.GetInventory().GetAmountResourceByName("medkit_small"));
        }

        [Fact]
        public void OneLevelAtATimeUpToTheLastLevelAndSkillPointsAreSpentOnlyWhenThereAreEnough()
        {
            var player = NewPlayer();
            var skills = player.PlayerSkillsController;
            // a single gain passes one level only; the rest of the experience waits for the next gain
            Mine(400);
            Assert.Equal(2, skills.PlayerLevel);
            Assert.Equal(500f, skills.PlayerExperience, 3);
            // A gain of zero still advances one level: 500 − 250 leaves 250.
            Mine(0);
            Assert.Equal(3, skills.PlayerLevel);
            // The 250 left is short of the 500 that level 4 needs.
            Mine(0);
            Assert.Equal(3, skills.PlayerLevel);

            // past the last level of the data there are no more levels and the progress is full; a kill gives 3
            Mine(334);
            Assert.Equal(4, skills.PlayerLevel);
            Assert.Equal(251f, skills.PlayerExperience, 3);
            Assert.Equal(20, player.InboxController.GetInventory().GetAmountResourceByName("ammo_colt"));
            EventBus.Instance.Publish(Topic.KilledByPlayer, new KilledByPlayerMessage());
            // A kill adds 3: 251 + 3 = 254.
            Assert.Equal(254f, skills.PlayerExperience, 3);
            Mine(1000);
            Assert.Equal(4, skills.PlayerLevel);
            // At the last level, further experience raises no level and the progress stays at 1.
            Assert.Equal(1f, skills.GetNextLevelProgress());

            Assert.Equal(4, skills.FreeSkillPoints);
            // Removing more points than are free fails and removes none.
            Assert.False(skills.RemoveSkillPoints(5));
            Assert.True(skills.RemoveSkillPoints(4));
            Assert.Equal(0, skills.FreeSkillPoints);

            skills.AddPointToSkill("strength");
            // An unknown skill name is ignored; strength gets its one point.
            skills.AddPointToSkill("no_such_skill");
            Assert.Equal(1f, skills.PointSkills["strength"].Value);
        }

        [Fact]
        public void AFinishedCraftGivesExperienceAndCraftSkill()
        {
            var player = NewPlayer();
            player.InventoryController.InitializeDefault();
            // The craft controller is initialised only after the default inventory exists.
            player.CraftController.InitializeAfterPlayerInventory();
            var coop = player.CraftController.GetCraftableItems().First(item => item.Item.Names[0] == "chicken_coop_plan");
            player.InventoryController.PlayerInventory.AddItem("wood", 10);
            player.CraftController.SetCraftableItem(coop);
            Assert.True(player.CraftController.StartNewCraft());
            // The 6 s of frames cover the whole craft; the finished craft gives 3 experience and
            // 0.05 craft skill.
            Frames(player, 6f);

            Assert.Null(player.CraftController.CurrentCraft);
            Assert.Equal(3f, player.PlayerSkillsController.PlayerExperience, 3);
            Assert.Equal(0.05f, player.PlayerSkillsController.ProgressSkills["craft"].Value, 3);
        }

        [Fact]
        public void AnAttackHitsOncePerCycleAtItsAttackTimeAndAReloadEndsOnceAfterItsTime()
        {
            int shots = 0;
            var attack = new PistolAttack();
            attack.Init();
            attack.OnAttackTime += () => shots++;
            attack.Reset();
            // The first 0.1 s reaches the attack time, so one shot fires.
            attack.ManualUpdate(0.1f);
            Assert.Equal(1, shots);
            attack.ManualUpdate(0.1f);
            // By 0.25 s in total the second cycle has reached its attack time.
            attack.ManualUpdate(0.05f);
            Assert.Equal(2, shots);
            // Non-cyclic, the attack finishes its cycle without another shot and is then done.
            attack.Cyclic = false;
            attack.ManualUpdate(0.2f);
            attack.ManualUpdate(0.2f);
            Assert.True(attack.IsDone);
            Assert.Equal(2, shots);

            int reloads = 0;
            var reload = new PistolReload();
            reload.Init();
            reload.OnActionEnded += () => reloads++;
            reload.Cyclic = false;
            reload.Reset();
            // The reload ends between 1.9 and 2.1 s; the 5 s that follow bring no second end.
            reload.ManualUpdate(1.9f);
            Assert.Equal(0, reloads);
            reload.ManualUpdate(0.2f);
            reload.ManualUpdate(5f);
            Assert.Equal(1, reloads);
        }

        [Fact]
        public void ALevelLoadedOnTheGameScreenCreatesThePlayerWhoseQuickSlotsShowItsInventory()
        {
            // a new game's player in the global world of the Core scene; the game screen opens before the level loads
            GameStart.ToMainMenu();
            var logic = GameManager.Instance.DataManager.MainGameLogic;
            logic.GlobalWorldController.Initialize();
            logic.GlobalWorldController.PlayerController.SetNewGameData();
            // The game screen is opened before the level loads so that the player's view binds to
            // it.
            GameManager.Instance.DisplayManager.InitializeGameMenu();
            var screen = Assert.IsType<GamePlayScreenView>(GameManager.Instance.DisplayManager.GetCurrentScreenView());

            // every shipped game level asks for its terrain, which is scene content that does not exist here
            logic.LevelManager.LoadLevel(new GameSceneData(new JSONObject("{\"SceneName\":\"MainIsland\",\"SceneType\":\"GameLevel\",\"LevelContents\":{}}")), null);
            var player = logic.LevelManager.Player;
            Assert.True(player.Initialized);
            Assert.Same(logic.GlobalWorldController.PlayerController, player.GlobalPlayer);

            // the player's view ran the screen's InitializeAfterPlayerVC: its panels are open and hidden, the HUD is in its simple mode
            Assert.Same(screen, player.PlayerUiController.GameScreenView);
            Assert.False(screen.PlayerInventoryInteractionPanel.IsShowing || screen.CraftPanel.IsShowing || screen.MapPanel.IsShowing);
            Assert.True(screen.StatsView.IsEnabled() && screen.ActionButtons.IsEnabled() && screen.QuickSlotsPanel.gameObject.activeSelf);
            Assert.False(screen.WeaponViewHud.IsEnabled() || screen.ConstructionButtons.IsEnabled() || screen.CarControlPanel.IsShowing);

            // the quick slots show the new game's knife and five water bottles, and follow the inventory when it changes
            var slots = screen.QuickSlotsPanel.QuickSlots;
            // Slot 0 holds the knife and slot 1 the five water bottles; slot 2 is empty.
            Assert.Equal(5, slots.Count);
            Assert.Equal("knife", slots[0].ItemIcon.spriteName);
            Assert.Equal("5", slots[1].ItemAmountLabel.text);
            Assert.False(slots[2].ItemIcon.enabled);
            // Only the inventory model is changed here; the view's icon follows.
            player.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots.GetInventorySlotAtIndex(1).SetItem(ItemHolder.ItemHolderNull);
            Assert.False(slots[1].ItemIcon.enabled);
        }

        // ---- the player on the start island -------------------------------------------------------------------------

        private static PlayerViewController IslandPlayer()
        {
            return GameStart.ToStartIsland().LevelManager.Player;
        }

        private static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        // One frame's move of the player: its horizontal part and its height.
        private static (Vector3 flat, float dy) Step(PlayerViewController player)
        {
            // Runs one frame and returns the player's move during it.
            var start = player.CachedTransform.position;
            Engine.RunFrame();
            var moved = player.CachedTransform.position - start;
            return (Flat(moved), moved.y);
        }

        [Fact]
        public void ALevelUpOnTheStartIslandShowsTheLevelUpDialogWithTheLevelsRewardsAndTheHudsProgress()
        {
            using (var log = new ErrorLog())
            {
                var player = IslandPlayer();
                var screen = player.PlayerUiController.GameScreenView;

                Mine(67);
                var dialog = Assert.IsType<UI.GameUi.GameDialogs.LevelUpDialogView>(Assert.Single(screen.OpenedDialogViews));
                Assert.Equal("2", dialog.transform.Find("Level").GetComponent<UILabel>().text);
                var ok = dialog.transform.Find("Ok").gameObject;
                UIEventListener.Get(ok).onClick(ok);
                Assert.Empty(screen.OpenedDialogViews);
                // the experience message that follows the level up reaches the HUD
                Assert.Equal(0.5f / 250, screen.GetComponentInChildren<UI.GameUi.HUD.UiPlayerLevelView>().LevelStateSprite.fillAmount, 5);

                // the level up to 3 gives a skill point and a small medkit
                Mine(167);
                dialog = Assert.IsType<UI.GameUi.GameDialogs.LevelUpDialogView>(Assert.Single(screen.OpenedDialogViews));
                var rewards = dialog.transform.Find("Rewards");
                Assert.Equal(new[] { "item_xp_point_icon 1", "medkit_small 1" }, Enumerable.Range(0, rewards.childCount).Select(i => rewards.GetChild(i))
                    .Select(r => r.Find("Icon").GetComponent<UISprite>().spriteName + " " + r.Find("Count").GetComponent<UILabel>().text));
                Assert.True(dialog.transform.Find("Hint").GetComponent<UILabel>().enabled);
                Assert.Empty(log.Errors);
            }
        }

        [Fact]
        public void ThePlayerMovesTurnsAndJumpsOnItsInputCommands()
        {
            var player = IslandPlayer();
            var movement = player.PlayerMovementController;

            movement.OnPlayerMove(new Vector2(0f, 1f));
            Assert.True(Vector3.Dot(Step(player).flat, player.CachedTransform.forward) > 0.01f);

            movement.OnRotation(new Vector2(0.1f, 0f));
            Step(player);
            Assert.True(movement.RotationHorizontal > 1f);

            // The fall is measured first, so the jump frame is compared with a plain frame under
            // the same gravity.
            float fall = Step(player).dy;
            player.InputController.InputPlayerBinder.JumpButtonClicked(null);
            Assert.True(Step(player).dy > fall);
        }

        // The island's ground holds the player through 10 s of frames; a jump on the HUD's button lifts them and they
        // land on the ground again, unhurt.
        [Fact]
        public void ThePlayerStandsOnTheGroundAndLandsOnItAgainAfterAJump()
        {
            var player = IslandPlayer();
            // 300 frames make 10 s; the player rests at height 1.
            Engine.RunFrames(300);
            Assert.Equal(1f, player.CachedTransform.position.y, 3);
            Assert.True(player.PlayerMovementController.CharacterController.isGrounded);

            var jump = player.PlayerUiController.GameScreenView.ActionButtons.JumpButton;
            UIEventListener.Get(jump).onClick(jump);
            Engine.RunFrames(10);
            // Ten frames after the click, the player is more than 0.5 above the ground.
            Assert.True(player.CachedTransform.position.y > 1.5f);
            Engine.RunFrames(60);
            Assert.Equal(1f, player.CachedTransform.position.y, 3);
            Assert.True(player.PlayerMovementController.CharacterController.isGrounded);
            // Landing from the jump costs no health.
            Assert.Equal(100f, player.GlobalPlayer.PlayerStatsController.LiveStats.Health.CurrentValue);
        }

        [Fact]
        public void ThePlayerGoesBackSlowlyStopsWithoutInputAndALockedPlayerNeitherMovesNorJumps()
        {
            var player = IslandPlayer();
            var movement = player.PlayerMovementController;

            movement.OnPlayerMove(new Vector2(0f, 0.05f));
            float forward = Step(player).flat.magnitude;
            movement.OnPlayerMove(new Vector2(0f, -0.05f));
            // Moving back at the same stick magnitude covers a tenth of the forward distance.
            Assert.Equal(forward * 0.1f, Step(player).flat.magnitude, 3);
            // the keyboard, read after each move, reports nothing pressed: the player stands
            Assert.Equal(0f, Step(player).flat.magnitude, 4);

            player.LockMovement(true);
            movement.OnPlayerMove(new Vector2(1f, 1f));
            player.InputController.InputPlayerBinder.JumpButtonClicked(null);
            // A locked player ignores the jump, and the move input as well.
            Assert.False(movement.Jump);
            Assert.Equal(0f, Step(player).flat.magnitude, 4);
        }

        [Fact]
        public void APistolInHandShootsItsMagazineAndReloadsFromTheInventory()
        {
            var player = IslandPlayer();
            var binder = player.InputController.InputPlayerBinder;
            var colt = (FireWeaponItemHolder)FactoryManager.ItemHolderFactory.GetItem("colt");
            GameStart.InHand(player, colt);
            Assert.Same(colt, player.PlayerEquipmentController.GetCurrentItemController().SelectedItem);

            player.GlobalPlayer.InventoryController.PlayerInventory.AddItem("ammo_colt", 10);
            // The colt's magazine holds 7, so 10 − 7 = 3 cartridges stay in the inventory.
            binder.ReloadButtonClicked(null);
            Engine.RunFrames(200);
            Assert.Equal(7, colt.AmmoAmount);
            Assert.Equal(3, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("ammo_colt"));

            binder.AttackButtonPressed(null, true);
            binder.AttackButtonPressed(null, false);
            Engine.RunFrames(60);
            Assert.Equal(6, colt.AmmoAmount);

            // a reload clicked while the trigger is held: the next shot still spends one cartridge
            binder.AttackButtonPressed(null, true);
            binder.ReloadButtonClicked(null);
            binder.AttackButtonPressed(null, false);
            Engine.RunFrames(200);
            Assert.Equal(7, colt.AmmoAmount);
            binder.AttackButtonPressed(null, true);
            binder.AttackButtonPressed(null, false);
            Engine.RunFrames(60);
            Assert.Equal(6, colt.AmmoAmount);
        }

        // The options' auto-aim (on in the default preset) reaches the player's equipment: a weapon in hand shows the HUD's
        // AutoAim button, whose click toggles aiming; turned off in the options while playing, the button stays hidden.
        [Fact]
        public void WithTheAutoAimOptionAWeaponShowsTheAutoAimButtonThatTogglesAimingAndWithoutItTheButtonStaysHidden()
        {
            var player = IslandPlayer();
            var screen = (GamePlayScreenView)player.PlayerUiController.GameScreenView;
            var button = screen.ActionButtons.AutoAimButton;
            void Click(GameObject go) { UIEventListener.Get(go).onClick(go); }
            GameStart.InHand(player, "colt");
            Assert.True(button.activeSelf);
            Click(button);
            Assert.True(player.PlayerAutoAimController.AutoAimMode);
            Click(button);
            Assert.False(player.PlayerAutoAimController.AutoAimMode);

            Click(screen.OptionsButton);
            Click(screen.OpenedDialogViews.OfType<UI.GameUi.GameDialogs.UiIngameOptionsView>().Single().OptionsButton);
            var options = screen.OpenedDialogViews.OfType<UI.MainMenuUi.MainMenuDialogs.UiMainMenuOptionsDialogView>().Single();
            Click(options.transform.Find("AutoAim").gameObject);
            Click(options.transform.Find("Save").gameObject);
            Assert.False(button.activeSelf);
            GameStart.InHand(player, FactoryManager.ItemHolderFactory.GetItem("ak47"), 3);
            Assert.False(button.activeSelf);
        }

        [Fact]
        public void EmptyHandsPunchAReloadNeedsAmmoAnEmptyMagazineRefusesAndARifleFiresWhileHeld()
        {
            var player = IslandPlayer();
            var binder = player.InputController.InputPlayerBinder;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var equipment = player.PlayerEquipmentController;

            // empty hands punch
            binder.AttackButtonPressed(null, true);
            Assert.Equal(HandsAnimationType.Attack, equipment.EmptyHands.LastAnimationType);

            // a broken weapon is not taken in hand
            var broken = FactoryManager.ItemHolderFactory.GetItem("colt");
            broken.Condition = 0f;
            GameStart.InHand(player, broken);
            Assert.NotSame(broken, equipment.GetCurrentItemController().SelectedItem);

            // without ammo in the inventory the reload is refused; an empty magazine refuses the attack
            var ak47 = (FireWeaponItemHolder)FactoryManager.ItemHolderFactory.GetItem("ak47");
            GameStart.InHand(player, ak47, 3);
            binder.ReloadButtonClicked(null);
            binder.AttackButtonPressed(null, true);
            Assert.Null(player.CurrentPlayerAction);
            Assert.Equal(0, ak47.AmmoAmount);

            // a reload takes what the inventory has, up to a full magazine
            inventory.AddItem("ammo_ak47", 20);
            binder.ReloadButtonClicked(null);
            Engine.RunFrames(200);
            Assert.Equal(20, ak47.AmmoAmount);
            Assert.Equal(0, inventory.GetAmountResourceByName("ammo_ak47"));

            // the automatic rifle fires while the button is held and stops when it is released
            binder.AttackButtonPressed(null, true);
            Engine.RunFrames(15);
            binder.AttackButtonPressed(null, false);
            Engine.RunFrames(30);
            int left = ak47.AmmoAmount;
            // Held for 15 frames, the rifle spends between 3 and 10 of its 20 rounds.
            Assert.InRange(left, 10, 17);
            Engine.RunFrames(30);
            // Once released, the rifle fires no more.
            Assert.Equal(left, ak47.AmmoAmount);
            Assert.Null(player.CurrentPlayerAction);

            // a locked player does not attack
            player.LockMovement(true);
            binder.AttackButtonPressed(null, true);
            Assert.Null(player.CurrentPlayerAction);
        }

        [Fact]
        public void EveryFirearmSpendsItsMagazineAndReloadsFromTheInventoryButNotWithoutAmmo()
        {
            var player = IslandPlayer();
            var binder = player.InputController.InputPlayerBinder;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var weapons = new[] { ("shotgun", "ammo_shotgun", 6), ("sniper_rifle", "ammo_sniper", 5), ("p90", "ammo_p90", 50), ("rg6", "ammo_rg6", 6), ("rocket_launcher", "rocket", 1) };
            // The first weapon goes to slot 3, the next to 2, then 3 again.
            int slot = 2; // each weapon in the other of two quick slots, as a player switches weapons
            foreach (var (name, ammo, max) in weapons)
            {
                var weapon = (FireWeaponItemHolder)FactoryManager.ItemHolderFactory.GetItem(name);
                GameStart.InHand(player, weapon, slot = 5 - slot);
                Assert.Same(weapon, player.PlayerEquipmentController.GetCurrentItemController().SelectedItem);

                // no ammo in the inventory: no reload
                binder.ReloadButtonClicked(null);
                Assert.Null(player.CurrentPlayerAction);

                // One cartridge more than the magazine holds is added, so exactly 1 left shows
                // that the reload stops at a full magazine.
                inventory.AddItem(ammo, max + 1);
                binder.ReloadButtonClicked(null);
                Engine.RunFrames(100);
                Assert.Equal((name, max, 1), (name, weapon.AmmoAmount, inventory.GetAmountResourceByName(ammo)));

                binder.AttackButtonPressed(null, true);
                binder.AttackButtonPressed(null, false);
                Engine.RunFrames(30);
                Assert.Equal((name, max - 1), (name, weapon.AmmoAmount));
            }
        }

        // The loaded rocket launcher fired through the HUD at the ground 4 m ahead: the rocket explodes there, and the
        // explosion reaches the player.
        [Fact]
        public void ARocketExplodingNextToThePlayerHurtsThem()
        {
            var player = IslandPlayer();
            var health = player.GlobalPlayer.PlayerStatsController.LiveStats.Health;
            var launcher = (FireWeaponItemHolder)FactoryManager.ItemHolderFactory.GetItem("rocket_launcher");
            launcher.AmmoAmount = 1;
            GameStart.InHand(player, launcher);

            GameStart.LookAt(player, new Vector3(0, 0, 4));
            GameStart.Attack(player);
            Assert.Equal(0, launcher.AmmoAmount);
            // The explosion hurts the player without killing them.
            Assert.InRange(health.CurrentValue, 1f, 99f);
        }

        [Fact]
        public void ABowShootsAnArrowFromTheInventoryAndWithoutArrowsDoesNotShoot()
        {
            var player = IslandPlayer();
            var binder = player.InputController.InputPlayerBinder;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            GameStart.InHand(player, "bow");

            binder.AttackButtonPressed(null, true);
            // Without arrows, the attack starts no action.
            Assert.Null(player.CurrentPlayerAction);

            inventory.AddItem("arrow", 3);
            binder.AttackButtonPressed(null, true);
            binder.AttackButtonPressed(null, false);
            Engine.RunFrames(120);
            Assert.Equal(2, inventory.GetAmountResourceByName("arrow"));
            Assert.Null(player.CurrentPlayerAction);
        }

        [Fact]
        public void DeathDropsTheThingsInABagShowsTheDeadViewAndThePlayerComesBackAfterIt()
        {
            var logic = GameStart.ToStartIsland();
            var player = logic.LevelManager.Player;
            var stats = player.GlobalPlayer.PlayerStatsController.LiveStats;
            var bags = logic.GlobalWorldController.EntityManager.BackpacksManager.PlayerBags;
            // The player is moved away from the spawn point, so ending up back there shows that
            // the player came back.
            player.CachedTransform.position = new Vector3(40f, 0f, 30f);

            // 150 exceeds the full 100 health.
            player.MakeDamage(150f);
            Assert.True(stats.IsDead && player.PlayerMovementController.Locked);
            Assert.Equal("HUD_Death", player.PlayerUiController.GameScreenView.PreviousScreenMode);
            // The five water bottles go into the single bag.
            Assert.Equal(0, player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName("water_bottle"));
            Assert.Single(bags);

            // Frames run until the player is alive again, for 300 at most.
            for (int frame = 0; frame < 300 && stats.IsDead; frame++)
            {
                Engine.RunFrame();
            }

            Assert.False(stats.IsDead);
            Assert.Equal(100f, stats.Health.CurrentValue);
            Assert.False(player.PlayerMovementController.Locked);
            Assert.Equal(Flat(logic.LevelManager.GetDefaultSpawnPositionOnCurrentScene()), Flat(player.CachedTransform.position));
            var screen = player.PlayerUiController.GameScreenView;
            Assert.True(screen.StatsView.IsEnabled() && screen.QuickSlotsPanel.gameObject.activeSelf);
        }

        // The player walks (or swims) ahead as the joystick moves them, frame after frame, until the condition holds.
        private static void WalkUntil(PlayerViewController player, System.Func<bool> done)
        {
            // 300 frames at most, so an unmet condition ends the loop and the asserts after it
            // fail.
            for (int frame = 0; frame < 300 && !done(); frame++)
            {
                player.PlayerMovementController.OnPlayerMove(new Vector2(0f, 1f));
                Engine.RunFrame();
            }
        }

        // The island's ocean (IslandTerrain.json: its surface at the sea level 5 m above the island's flat ground) takes
        // the player in by their legs: walking in from the shore they swim, with their head under water, and the HUD's
        // oxygen view shows the O2 falling; back on the shore it refills and the view hides.
        [Fact]
        public void ThePlayerWalksIntoTheOceanSwimsUnderWaterWithTheHudsOxygenFallingAndOnTheShoreItRefills()
        {
            var player = IslandPlayer();
            var movement = player.PlayerMovementController;
            var o2 = player.GlobalPlayer.PlayerStatsController.LiveStats.O2Level;
            var oxygen = player.PlayerUiController.GameScreenView.StatsView.OxygenLevelView;
            // A point on the shore, facing out to sea.
            player.CachedTransform.position = new Vector3(-48f, 1f, -48f);
            GameStart.LookAt(player, new Vector3(-100f, 1f, -100f));
            Assert.False(movement.InWaterMode || oxygen.RootObj.activeInHierarchy);

            WalkUntil(player, () => movement.InWaterMode);
            WalkUntil(player, () => o2.CurrentValue < 95f);
            Assert.True(movement.UnderWaterMode);
            Assert.True(oxygen.RootObj.activeInHierarchy);
            // The HUD's fill is the oxygen's fraction of its maximum.
            Assert.Equal(o2.CurrentValue / o2.MaxValue, oxygen.StateSprite.fillAmount, 2);

            GameStart.LookAt(player, Vector3.zero);
            WalkUntil(player, () => !movement.InWaterMode);
            Assert.False(movement.UnderWaterMode);
            // Two seconds on the shore refill the oxygen to 100.
            GameStart.Wait(2f);
            Assert.Equal(100f, o2.CurrentValue);
            Assert.False(oxygen.RootObj.activeInHierarchy);
        }

        // Over the ocean's fish zone the player swims up to the surface (the island's ground lies under the sea level),
        // takes the rod from a quick slot and holds its end out over the water. A pull before any bite catches nothing;
        // then one of the zone's fish comes to the rod and bites (the hands play the bite), and the HUD's attack button
        // pulls it into the inventory.
        [Fact]
        public void TheRodOverTheWaterGetsABiteFromTheZonesFishAndItsPullCatchesItButNotWithoutABite()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            var movement = player.PlayerMovementController;
            var inventory = player.GlobalPlayer.InventoryController.PlayerInventory;
            var fishRoot = level.TerrainResourcesManager.BasicLifeFormsSpawnZonesAgregator.LifeFormRoot;
            Assert.Equal(2, fishRoot.GetComponentsInChildren<Controllers.World.Underwater.FishController>().Length);
            // A point of the ocean over the fish zone, facing out.
            player.CachedTransform.position = new Vector3(-110f, 1f, -110f);
            GameStart.LookAt(player, new Vector3(-115f, 10f, -115f));
            // The player swims until their head is above the surface.
            WalkUntil(player, () => player.CachedTransform.position.y > 4f && !movement.UnderWaterMode);
            Assert.True(movement.InWaterMode);
            GameStart.LookAt(player, player.CachedTransform.position + new Vector3(-5f, 0f, -5f));
            GameStart.InHand(player, "fishing_rod");
            var hands = player.GetComponentInChildren<Models.PlayerItems.HandsControllers.RodHandsController>();

            GameStart.Attack(player);
            GameStart.Wait(2f);
            Assert.Equal(0, inventory.GetAmountResourceByName("raw_sea_bream"));

            // Up to 300 s. The hands' Custom animation marks the bite, and only then is the rod
            // pulled.
            for (int second = 0; second < 300 && inventory.GetAmountResourceByName("raw_sea_bream") == 0; second++)
            {
                GameStart.Wait(1f);
                if (hands.LastAnimationType == HandsAnimationType.Custom)
                {
                    GameStart.Attack(player);
                }
            }
            Assert.Equal(1, inventory.GetAmountResourceByName("raw_sea_bream"));
            // The caught fish leaves the zone, and one of its two fish remains.
            Assert.Single(fishRoot.GetComponentsInChildren<Controllers.World.Underwater.FishController>());
        }

        // A note in a quick slot: its click opens the note dialog with the note's title and text (Items.json "note").
        [Fact]
        public void ANoteInAQuickSlotOpensTheNoteDialogWithItsTitleAndText()
        {
            using (var log = new ErrorLog())
            {
                var player = IslandPlayer();
                var screen = player.PlayerUiController.GameScreenView;
                GameStart.InHand(player, "note");
                var note = Assert.IsType<UI.GameUi.GameDialogs.UiNoteDialogView>(Assert.Single(screen.OpenedDialogViews));
                Assert.Equal("A torn note", note.TitleLabel.text);
                Assert.Equal("The boat is moored in the bay south-west of the camp.", note.SubtitleLabel.text);
                UIEventListener.Get(note.CloseWindowButton).onClick(note.CloseWindowButton);
                Assert.Empty(screen.OpenedDialogViews);
                Assert.Empty(log.Errors);
            }
        }
    }
}
