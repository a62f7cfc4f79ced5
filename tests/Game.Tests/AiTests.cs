/*
 * Exercises the game's NPC decision trees and the animals' state machines, either in the main menu
 * with a hand-made terrain and habitat or on the start island beside the level's player. Each test
 * spawns its creature from the game's own prefabs and templates, then advances time with
 * Engine.RunFrame and, where nothing else would, updates the current job or state by hand through
 * the Frames or Lives helpers. Checks read the job, action, state, animation, health and flat
 * distances; kill messages arrive through this instance's EventBus subscription. Random.InitState
 * fixes the NPC trees' random choices so that runs repeat.
 */
using System.Collections.Generic;
using Ai.Base;
using Ai.DecisionTreeBased;
using Ai.DecisionTreeBased.Base;
using Ai.DecisionTreeBased.Jobs.AttackPlayerJob;
using Ai.DecisionTreeBased.Jobs.CarefullyWatchOutJob;
using Ai.DecisionTreeBased.Jobs.DoNothingJob;
using Ai.DecisionTreeBased.Jobs.HarvestJob;
using Ai.DecisionTreeBased.Jobs.PatrolJob;
using Ai.DecisionTreeBased.Jobs.RegroupJob;
using Ai.DecisionTreeBased.Jobs.RunAwayJob;
using Ai.SimpleNPC;
using Controllers;
using Controllers.Characters.Behaviours;
using Controllers.Characters.LifeForm;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers.EventBus;
using Controllers.Target;
using Controllers.World;
using Controllers.World.Spawn;
using Controllers.ZoneSystem.ZoneApi;
using Models;
using Models.Items;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // Animals and AI on the started game. Before a level there is no player (PlayerViewController): the decision-tree
    // agent's Update and BasicLifeForm.ManualUpdate wait for it, so the tests disable the agent and run, each frame,
    // what those updates run (the current job; the behaviour's state and the navigation agent). A level would also bring
    // the terrain and the world's GameTimeController: the tests add them. Without a level's ground, walkers sink while
    // they move: distances are measured on the ground plane.
    public class AiTests : ISubscriber
    {
        /// <summary>
        /// Every message the EventBus delivers while this instance is subscribed; xUnit makes a new
        /// instance for each test, so the list starts empty in each.
        /// </summary>
        private readonly List<BaseEventBusMessage> _messages = new List<BaseEventBusMessage>();

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            _messages.Add(baseMessage);
        }

        /// <summary>
        /// Spawns at the origin; the agent is disabled after Initialize, so only Frames updates its
        /// job.
        /// </summary>
        private static SimpleNpc SpawnNpc()
        {
            GameStart.ToMainMenu();
            Random.InitState(1); // the point an NPC runs away to is random: a fixed seed gives a path of several turns
            // This terrain samples every height as 0 and becomes the active terrain, as the first
            // enabled one found.
            new GameObject("Terrain").AddComponent<Terrain>();
            new GameObject("GameTime").AddComponent<GameTimeController>();
            var npc = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Npc/SimpleNpc")).GetComponent<SimpleNpc>();
            npc.Initialize(GameManager.Instance, Vector3.zero);
            npc.AiBrain.Agent.enabled = false;
            return npc;
        }

        /// <summary>
        /// The job is read anew each frame, so a job switched during one frame is the one updated
        /// in the next.
        /// </summary>
        private static void Frames(SimpleNpc npc, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
                npc.AiBrain.Agent.CurrentJob.Update(npc.AiBrain.Agent);
            }
        }

        // An animal as its spawn placer makes it: the prefab named by its template from Animals.json, in a habitat.
        private static T SpawnAnimal<T>(AnimalType type, Vector3 position) where T : BasicLifeForm
        {
            // Only a terrain is added here; unlike SpawnNpc, no GameTimeController is created.
            GameStart.ToMainMenu();
            new GameObject("Terrain").AddComponent<Terrain>();
            return PlaceAnimal<T>(type, position);
        }

        /// <summary>
        /// Needs a started game but starts none, so the island tests call it after ToStartIsland.
        /// The habitat is a new object at the origin with a navigation zone and the spawn zone; the
        /// animal gets its template before its habitat, and PlaceIn comes last.
        /// </summary>
        private static T PlaceAnimal<T>(AnimalType type, Vector3 position) where T : BasicLifeForm
        {
            var habitatObject = new GameObject("Habitat");
            habitatObject.AddComponent<NavigationZoneApi>();
            var habitat = habitatObject.AddComponent<BasicLifeFormsSpawnZone>();
            habitat.Init(new GameObject("LifeFormRoot"));
            var template = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(type);
            var animal = AssetResourcesManager.InstantiateFromReference(template.LifeFormPrefab).GetComponent<T>();
            animal.Init(template);
            animal.Habitat = habitat;
            animal.PlaceIn(position);
            return animal;
        }

        /// <summary>
        /// The state runs before the navigation agent within a frame, both with that frame's
        /// Time.deltaTime.
        /// </summary>
        private static void Frames(BasicLifeForm animal, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
                animal.Behaviour.CurrentState.Update(Time.deltaTime);
                animal.NavigationAgent.ManualUpdate(Time.deltaTime);
            }
        }

        private static ItemBase Item(string name)
        {
            return FactoryManager.ItemBasePool.GetItem(name);
        }

        /// <summary>
        /// Both parameters are copies, so zeroing y changes nothing for the caller. Example: (3, 5,
        /// 4) and (0, -2, 0) give 5.
        /// </summary>
        private static float Flat(Vector3 a, Vector3 b)
        {
            a.y = b.y = 0f;
            return (a - b).magnitude;
        }

        [Fact]
        public void ACalmNpcPatrolsItsWaypointsWalkingTowardsTheFirstOverFrames()
        {
            var npc = SpawnNpc();

            var patrol = Assert.IsType<PatrolJob>(npc.AiBrain.Agent.CurrentJob);
            Assert.Equal(new Vector3(0, 0, 10), (Vector3)patrol.CurrentAction.ActionTarget);
            Assert.Equal(SimpleNpcAnimation.Walk, npc.CurrentAnimationState);
            Frames(npc, 30);
            // Starting 10 units from the waypoint, 6.5 to 7.5 units remain after 30 frames, so the
            // NPC walked about 2.5 to 3.5 units.
            Assert.InRange(Flat(npc.transform.position, new Vector3(0, 0, 10)), 6.5f, 7.5f);
        }

        [Fact]
        public void AnNpcHitWhileCalmRunsAwayAlongAPathItFinds()
        {
            var npc = SpawnNpc();
            var agent = npc.AiBrain.Agent;

            // The hit alone, before any frame runs, replaces the patrol with a RunAwayJob chosen
            // by reaction and keeps the patrol as the previous job.
            npc.Hit(Item("metal_hatchet"), 1f);

            Assert.Equal(85f, npc.GetCurrentHp());
            var runAway = Assert.IsType<RunAwayJob>(agent.CurrentJob);
            Assert.True(runAway.ByReaction);
            Assert.IsType<PatrolJob>(agent.PreviousJob);
            Assert.Equal(SimpleNpcAnimation.Run, npc.CurrentAnimationState);
            // Three frames are enough for the run-away job to find its path; the next 30 move the
            // NPC more than 3 units from its spawn point.
            Frames(npc, 3);
            Assert.IsType<RunWithPathJobAction>(runAway.CurrentAction);
            Assert.NotEmpty(runAway.CurrentPath);
            Frames(npc, 30);
            Assert.True(Flat(npc.transform.position, Vector3.zero) > 3f);
        }

        [Fact]
        public void AnNpcKilledByAHitDoesNothingButPlayItsDeath()
        {
            var npc = SpawnNpc();
            var agent = npc.AiBrain.Agent;

            npc.Hit(Item("ak47"), 3f);

            Assert.True(npc.IsDead);
            Assert.IsType<DoNothingJob>(agent.CurrentJob);
            Assert.Equal(SimpleNpcAnimation.Death, npc.CurrentAnimationState);
            Assert.False(npc.CharacterController.enabled);
            Assert.True(npc.DeadCollider.enabled);
            Assert.True(npc.RagdollHelper.ragdolled);
            // A hit on the dead NPC leaves its health at 0 rather than taking it below.
            npc.Hit(Item("ak47"), 1f);
            Assert.Equal(0f, npc.GetCurrentHp());
        }

        [Fact]
        public void AFinishedJobHandsOverToTheNextJobTheTreeChooses()
        {
            var npc = SpawnNpc();
            var agent = npc.AiBrain.Agent;
            var regroup = new RegroupJob(agent);

            // The patrol ends through its own OnFinish before SetNewJob installs the RegroupJob,
            // which at once sets the run animation.
            agent.CurrentJob.OnFinish(agent, true);
            agent.SetNewJob(regroup);
            Assert.Equal(SimpleNpcAnimation.Run, npc.CurrentAnimationState);
            // The regroup still runs after 40 frames and is over within 10 more; the tree then
            // chooses a patrol, and the regroup, left Free, becomes the previous job.
            Frames(npc, 40);
            Assert.Same(regroup, agent.CurrentJob);
            Frames(npc, 10);

            Assert.IsType<PatrolJob>(agent.CurrentJob);
            Assert.Same(regroup, agent.PreviousJob);
            Assert.Equal(JobStatus.Free, regroup.Status);
            Assert.Equal(2, agent.JobDecisionsCount);
        }

        [Fact]
        public void TheJobTreeChoosesFromDeathWorrySightHealthAndTheHourOfHarvest()
        {
            var npc = SpawnNpc();
            var agent = npc.AiBrain.Agent;
            var tree = agent.JobDecisionTree;
            var time = GameTimeController.Instance;

            // The day cycle spans 1200 s for 24 hours: 1200 * 7 / 24 = 350 s is hour 7.
            // ManualUpdate(0) recomputes the hour without moving the clock.
            time.SetCurrentCycleTime(1200f * 7 / 24);
            time.ManualUpdate(0f);
            Assert.Equal(7, time.Hours);
            // Hour 7 gives a harvest unless the previous job was one already; at hour 9 a patrol
            // is chosen.
            Assert.IsType<HarvestJob>(tree.MakeDecision());
            agent.PreviousJob = new HarvestJob(agent);
            Assert.IsType<PatrolJob>(tree.MakeDecision());
            agent.PreviousJob = null;
            time.SetCurrentCycleTime(1200f * 9 / 24);
            time.ManualUpdate(0f);
            Assert.IsType<PatrolJob>(tree.MakeDecision());

            // Worry alone keeps the patrol; worry with a seen target gives an attack; 40 health
            // overrides that with running away and 0 with doing nothing, so death outranks health
            // and health outranks sight.
            npc.Worry = true;
            Assert.IsType<PatrolJob>(tree.MakeDecision());
            npc.AiBrain.FieldOfView.DetectedTargetsList.Add(new GameObject("Seen").AddComponent<ImTarget>());
            Assert.IsType<AttackPlayerJob>(tree.MakeDecision());
            npc.SetCurrentHp(40f);
            Assert.IsType<RunAwayJob>(tree.MakeDecision());
            npc.SetCurrentHp(0f);
            Assert.IsType<DoNothingJob>(tree.MakeDecision());
        }

        [Fact]
        public void TheReactionsTreeAnswersHitsAndSightByWorryHealthAndTheCurrentJob()
        {
            var npc = SpawnNpc();
            var agent = npc.AiBrain.Agent;
            var tree = agent.ReactionsDecisionTree;

            // A rifle hit on a calm NPC gives running away; once worried the answer is a regroup
            // or an attack, depending on Random, and 40 health brings back running away.
            tree.CurrentStimulus = AiStimulus.GotHitWithRifle;
            Assert.IsType<RunAwayJob>(tree.MakeDecision());
            npc.Worry = true;
            var answer = tree.MakeDecision();
            Assert.True(answer is RegroupJob || answer is AttackPlayerJob);
            npc.SetCurrentHp(40f);
            Assert.IsType<RunAwayJob>(tree.MakeDecision());

            // Health stays at 40 here: sight gives an attack or careful watching, but an NPC
            // already running away keeps running, and 0 health gives doing nothing.
            tree.CurrentStimulus = AiStimulus.SeeTarget;
            answer = tree.MakeDecision();
            Assert.True(answer is AttackPlayerJob || answer is CarefullyWatchOutJob);
            agent.CurrentJob = new RunAwayJob(agent);
            Assert.IsType<RunAwayJob>(tree.MakeDecision());
            npc.SetCurrentHp(0f);
            Assert.IsType<DoNothingJob>(tree.MakeDecision());
        }

        [Fact]
        public void AnNpcGetsWorriedByATargetInSightAndCalmsDownWhenItIsGone()
        {
            var npc = SpawnNpc();
            var agent = npc.AiBrain.Agent;
            npc.Hit(Item("metal_hatchet"), 1f);
            // Parented 3 units ahead at a height of 1.6, the target moves and turns with the NPC,
            // so it stays in front of it whichever way it runs.
            var target = new GameObject("Target").AddComponent<ImTarget>();
            target.transform.SetParent(npc.transform, false);
            target.transform.localPosition = new Vector3(0, 1.6f, 3f);
            npc.AiBrain.FieldOfView.Targets.Add(target);

            Frames(npc, 30);
            Assert.True(npc.Worry);
            // Besides the reaction to the hatchet hit, sight of the target made one more reaction
            // decision, and the NPC is still running away.
            Assert.Equal(2, agent.ReactionsDecisionsCount);
            Assert.IsType<RunAwayJob>(agent.CurrentJob);

            // With the target destroyed the worry decays: after 70 frames the NPC is calm with a
            // worry under 1.
            Object.Destroy(target.gameObject);
            Frames(npc, 70);
            Assert.False(npc.Worry);
            Assert.True(npc.CurrentWorry < 1f);
        }

        [Fact]
        public void ACarKnocksAnNpcDownForFiveSecondsAndASecondHitKillsIt()
        {
            var npc = SpawnNpc();

            npc.CarHit();
            Assert.Equal(50f, npc.GetCurrentHp());
            Assert.True(npc.RagdollHelper.ragdolled);
            // Still ragdolled 140 frames after the hit and up again 20 frames later, so the five
            // seconds of the name fall between those frame counts.
            Frames(npc, 140);
            Assert.True(npc.RagdollHelper.ragdolled);
            Frames(npc, 20);
            Assert.False(npc.RagdollHelper.ragdolled);

            // The second car hit kills it outright; it had 50 health left after the first.
            npc.CarHit();
            Assert.True(npc.IsDead);
            Assert.True(npc.DeadCollider.enabled);
        }

        [Fact]
        public void TheFieldOfViewSeesTargetsInsideItsRadiusAndAngleOnly()
        {
            var eyes = new GameObject("Npc").AddComponent<FieldOfView>();
            foreach (var position in new[] { new Vector3(0, 1.6f, 10), new Vector3(5, 1.6f, 5), new Vector3(9, 1.6f, 3), new Vector3(0, 1.6f, -10), new Vector3(0, 1.6f, 40) })
            {
                var target = new GameObject("Target").AddComponent<ImTarget>();
                target.transform.position = position;
                eyes.Targets.Add(target);
            }
            eyes.Targets.Add(null);

            // The eyes stand at the origin facing +z. Seen: (0, 1.6, 10) straight ahead and (5,
            // 1.6, 5) at 45 degrees. Not seen: (9, 1.6, 3) at about 72 degrees, (0, 1.6, -10)
            // behind, (0, 1.6, 40) beyond the radius. The null entry is skipped without an
            // exception, and the seen list keeps the order of Targets.
            eyes.FindVisibleTargets();

            Assert.Equal(new[] { eyes.Targets[0], eyes.Targets[1] }, eyes.DetectedTargetsList);
        }

        [Fact]
        public void ADeerFromAnimalsJsonWalksInItsHabitatAndDiesLeavingItsLoot()
        {
            var deer = SpawnAnimal<HerbivoreAnimal>(AnimalType.Deer, new Vector3(10, 0, 0));
            EventBus.Instance.Subscribe(Topic.KilledByPlayer, this);

            Assert.Equal(80f, deer.CurrentHp);
            Assert.IsType<HerbivoreFormBehaviour.HerbivoreIdle>(deer.Behaviour.CurrentState);
            // The loop stops at the first frame the idle state is left, or after 150 frames; the
            // next assertion tells which.
            for (int i = 0; i < 150 && deer.Behaviour.CurrentState is HerbivoreFormBehaviour.HerbivoreIdle; i++)
            {
                Frames(deer, 1);
            }
            Assert.IsType<HerbivoreFormBehaviour.HerbivoreWalkState>(deer.Behaviour.CurrentState);
            Assert.Equal(Vector3.zero, deer.NavigationAgent.CurrentTarget);
            Assert.Equal(1.5f, deer.NavigationAgent.Speed);
            float distance = Flat(deer.transform.position, Vector3.zero);
            Frames(deer, 15);
            Assert.True(Flat(deer.transform.position, Vector3.zero) < distance - 0.1f);

            // 80 - 15 = 65 after the hatchet blow, which also sets the worry to 4; the loot shows
            // no hint while the deer lives.
            deer.Hit(Item("metal_hatchet"), 1f);
            Assert.Equal(65f, deer.CurrentHp);
            Assert.Equal(4f, deer.CurrentWorry);
            var loot = deer.GetComponent<BasicLifeFormInventory>();
            Assert.Equal(string.Empty, loot.GetHint());
            // The rifle blow takes the remaining 65; only then does the death state stop
            // navigation, publish one KilledByPlayer message and give the loot a hint.
            deer.Hit(Item("ak47"), 2f);

            Assert.False(deer.IsAlive());
            Assert.IsType<HerbivoreFormBehaviour.HerbivoreDeathState>(deer.Behaviour.CurrentState);
            Assert.True(deer.NavigationAgent.IsStopped);
            Assert.IsType<Controllers.MainManagers.EventBus.Messages.KilledByPlayerMessage>(Assert.Single(_messages));
            Assert.NotEqual(string.Empty, loot.GetHint());
            EventBus.Instance.Unsubscribe(Topic.KilledByPlayer, this);
        }

        // On the start island: a deer at its habitat's corner, the player inside the habitat; startled, it runs off away
        // from the player, out of the habitat, to a point of the ground.
        [Fact]
        public void AnIslandDeerStartledByThePlayerRunsAwayFromThem()
        {
            var level = GameStart.ToStartIsland().LevelManager;
            var player = level.Player;
            var deer = level.TerrainResourcesManager.BasicLifeFormsSpawnZonesAgregator.LifeFormRoot.GetComponentsInChildren<HerbivoreAnimal>()[0];
            // The deer is moved through its navigation agent; the player then stands 20 and 13
            // units off, about 23.9 units away on the ground plane.
            deer.NavigationAgent.PlaceAt(new Vector3(200, 0, 200));
            player.CachedTransform.position = new Vector3(220, 1, 213);
            // No state is updated by hand here: Engine.RunFrame alone must bring the deer into its
            // fear within 1000 frames.
            for (int i = 0; i < 1000 && !(deer.Behaviour.CurrentState is HerbivoreFormBehaviour.HerbivoreFearState); i++)
            {
                Engine.RunFrame();
            }
            Assert.IsType<HerbivoreFormBehaviour.HerbivoreFearState>(deer.Behaviour.CurrentState);
            float distance = Flat(deer.transform.position, player.CachedTransform.position);

            GameStart.Wait(5f);
            Assert.True(Flat(deer.transform.position, player.CachedTransform.position) > distance + 20f);
        }

        [Fact]
        public void AWolfWalksToAPointOfItsHabitatAndIdlesWhenItsNavigationReachesIt()
        {
            var wolf = SpawnAnimal<PredatorAnimal>(AnimalType.Wolf, new Vector3(10, 0, 0));

            Assert.IsType<PredatorBehaviour.PredatorIdleState>(wolf.Behaviour.CurrentState);
            for (int i = 0; i < 150 && wolf.Behaviour.CurrentState is PredatorBehaviour.PredatorIdleState; i++)
            {
                Frames(wolf, 1);
            }
            Assert.IsType<PredatorBehaviour.PredatorWalkState>(wolf.Behaviour.CurrentState);
            Assert.Equal(2f, wolf.NavigationAgent.Speed);
            Assert.False(wolf.NavigationAgent.IsStopped);
            // The test makes the call the navigation would make on arrival, with false as its
            // argument; the wolf goes back to idle and its agent stops.
            wolf.NavigationAgent.OnTargetReached(false);

            Assert.IsType<PredatorBehaviour.PredatorIdleState>(wolf.Behaviour.CurrentState);
            Assert.True(wolf.NavigationAgent.IsStopped);
        }

        [Fact]
        public void AnimalTemplatesLootAndThePoolFollowTheirRules()
        {
            var pool = FactoryManager.BasicLifeFormTemplatesPool;
            Assert.Equal(AnimalType.Wolf, pool.GetAnimalTypeByString("wolf"));
            // An unknown name maps to None rather than throwing, while a type with no template,
            // Bear here, makes GetTemplate throw KeyNotFoundException.
            Assert.Equal(AnimalType.None, pool.GetAnimalTypeByString("dragon"));
            Assert.Equal("None", pool.GetAnimalTypeName(AnimalType.None));
            Assert.Throws<KeyNotFoundException>(() => pool.GetTemplate(AnimalType.Bear));

            var deer = SpawnAnimal<HerbivoreAnimal>(AnimalType.Deer, Vector3.zero);
            var loot = deer.GetComponent<BasicLifeFormInventory>();
            // Two rifle blows of 2 leave exactly 0 health, not less.
            deer.Hit(Item("ak47"), 2f);
            deer.Hit(Item("ak47"), 2f);
            Assert.Equal(0f, deer.CurrentHp);
            Assert.NotEqual(string.Empty, loot.GetHint());

            // Pulling the dead deer into its pool empties its loot; taking it from the pool again
            // makes it alive with its template's 80 health.
            deer.OnObjectPulled();
            Assert.Equal(string.Empty, loot.GetHint());
            deer.OnObjectGetFromPull();
            Assert.True(deer.IsAlive());
            Assert.Equal(80f, deer.CurrentHp);
        }

        // On the start island: the level's player is the NPC's target; the hour is outside the harvest.
        private static SimpleNpc SpawnNpcBy(PlayerViewController player, Vector3 offset, int seed)
        {
            // 1200 * 9 / 24 = 450 s is hour 9, outside the harvest, so the job tree does not pick
            // harvesting.
            var time = GameTimeController.Instance;
            time.SetCurrentCycleTime(1200f * 9 / 24);
            time.ManualUpdate(0f);
            // The seed decides between the tree's random answers: seed 1 leads to an attack and
            // seed 2 to careful watching in the tests below.
            Random.InitState(seed);
            var npc = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Npc/SimpleNpc")).GetComponent<SimpleNpc>();
            npc.Initialize(GameManager.Instance, player.CachedTransform.position + offset);
            // Turned towards the player so that the player is in its field of view from the first
            // frame; unlike SpawnNpc, the agent stays enabled, since the level has its player.
            npc.transform.LookAt(player.CachedTransform);
            return npc;
        }

        [Fact]
        public void AnNpcAtHarvestTimeFindsTheIslandsNearestTreesWalksToTheFirstAndHarvestsIt()
        {
            var logic = GameStart.ToStartIsland();
            var time = GameTimeController.Instance;
            // 1200 * 7 / 24 = 350 s is hour 7, inside the harvest.
            time.SetCurrentCycleTime(1200f * 7 / 24);
            time.ManualUpdate(0f);
            var npc = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Npc/SimpleNpc")).GetComponent<SimpleNpc>();
            npc.Initialize(GameManager.Instance, new Vector3(10, 0, 0));
            Engine.RunFrame();

            // the terrain's trees seen by the space partitioning, nearest first: it heads for the first one
            var harvest = Assert.IsType<HarvestJob>(npc.AiBrain.Agent.CurrentJob);
            // From (10, 0, 0) the trees lie about 14.1, 28.3 and 841.5 units away: (20, 0, 10) is
            // current and the other two wait in TreePoints in that order.
            Assert.Equal(new Vector3(20, 0, 10), harvest.CurrentTreePoint);
            Assert.Equal(new[] { new Vector3(30, 0, 20), new Vector3(600, 0, 600) }, harvest.TreePoints);
            for (int i = 0; i < 600 && !(harvest.CurrentAction is HarvestJobAction); i++)
            {
                Engine.RunFrame();
            }
            // its path's last step is the tree: it works from the step before, facing the tree
            Assert.IsType<HarvestJobAction>(harvest.CurrentAction);
            Engine.RunFrame();
            // 2 to 12 units from the tree, and a dot product above 0.99 puts its forward within
            // about 8 degrees of the tree.
            Assert.InRange(Flat(npc.transform.position, new Vector3(20, 0, 10)), 2f, 12f);
            Assert.Equal(SimpleNpcAnimation.MeleeAttack, npc.CurrentAnimationState);
            Assert.True(Vector3.Dot(npc.transform.forward, (new Vector3(20, 0, 10) - npc.transform.position).normalized) > 0.99f);

            // after 5..15 s of work it goes on to the next tree
            int frames = 0;
            for (; frames < 460 && harvest.CurrentAction is HarvestJobAction; frames++)
            {
                Engine.RunFrame();
            }
            // 149 and 451 frames are the comment's 5 and 15 s with a frame of slack each way; the
            // loop gives up at 460.
            Assert.InRange(frames, 149, 451);
            Assert.Equal(new Vector3(30, 0, 20), harvest.CurrentTreePoint);
            Assert.IsType<GotoPointWithPathFinderJobAction>(harvest.CurrentAction);
        }

        [Fact]
        public void AnNpcThatSeesThePlayerChasesAndHitsThem()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var stats = player.GlobalPlayer.PlayerStatsController.LiveStats;
            var npc = SpawnNpcBy(player, new Vector3(0, 0, 10), 1);
            var agent = npc.AiBrain.Agent;

            // Engine.RunFrames alone drives the NPC here, its agent being enabled.
            Engine.RunFrames(20);
            Assert.True(npc.Worry);
            var attack = Assert.IsType<AttackPlayerJob>(agent.CurrentJob);
            Assert.IsType<ChasePlayerJobAction>(attack.CurrentAction);
            Assert.Equal(SimpleNpcAnimation.Run, npc.CurrentAnimationState);
            // Spawned 10 units away, the NPC is under 9 units away after 20 frames of chasing.
            Assert.True(Flat(npc.transform.position, player.CachedTransform.position) < 9f);

            // Moved to 1 unit from the player, it switches from chasing to attacking within 2
            // frames.
            npc.transform.position = player.CachedTransform.position + new Vector3(0, 0, 1);
            Engine.RunFrames(2);
            Assert.IsType<AttackPlayerJobAction>(attack.CurrentAction);
            float health = stats.Health.CurrentValue;
            npc.HandsAttack(); // the attack animation's event
            // Compared to 3 decimals: one blow of the hands takes 5 health.
            Assert.Equal(health - 5f, stats.Health.CurrentValue, 3);
        }

        [Fact]
        public void AnNpcThatSeesThePlayerCarefullyWalksUpAndWatchesThem()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var npc = SpawnNpcBy(player, new Vector3(0, 0, 10), 2);
            var agent = npc.AiBrain.Agent;

            Engine.RunFrames(12);
            var watch = Assert.IsType<CarefullyWatchOutJob>(agent.CurrentJob);
            Assert.IsType<CarefullyGoToPlayerJobAction>(watch.CurrentAction);
            Assert.Equal(SimpleNpcAnimation.Walk, npc.CurrentAnimationState);
            // Unlike the attacking NPC this one walks, and it is under 9.8 units away after 12
            // frames from 10.
            Assert.False(npc.NeedUpdateWorry);
            Assert.True(Flat(npc.transform.position, player.CachedTransform.position) < 9.8f);

            // 3 units along +x from the player it stops to watch; its forward then points along
            // -x, back at the player, within 0.01 on z.
            npc.transform.position = player.CachedTransform.position + new Vector3(3, 0, 0);
            Engine.RunFrames(2);
            Assert.IsType<CarefullyWatchOnPlayerJobAction>(watch.CurrentAction);
            Assert.Equal(SimpleNpcAnimation.Idle, npc.CurrentAnimationState);
            var look = npc.transform.forward;
            Assert.True(look.x < -0.5f && Mathf.Abs(look.z) < 0.01f);
        }

        // What the animal's spawn placer runs each frame once the level has its player.
        private static void Lives(BasicLifeForm animal, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
                // ManualUpdate runs the animal's state and navigation in one call; nothing is
                // updated separately.
                animal.ManualUpdate(Time.deltaTime);
            }
        }

        [Fact]
        public void AWolfNearThePlayerPursuesAndBitesThemAndCanBeKilled()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var health = player.GlobalPlayer.PlayerStatsController.LiveStats.Health;
            // 8 units off along +x, near enough for the wolf to notice the player within 300
            // frames.
            var wolf = PlaceAnimal<PredatorAnimal>(AnimalType.Wolf, player.CachedTransform.position + new Vector3(8, 0, 0));
            EventBus.Instance.Subscribe(Topic.KilledByPlayer, this);

            for (int i = 0; i < 300 && !(wolf.Behaviour.CurrentState is PredatorBehaviour.PredatorPursueState); i++)
            {
                Lives(wolf, 1);
            }
            Assert.IsType<PredatorBehaviour.PredatorPursueState>(wolf.Behaviour.CurrentState);
            Assert.Equal(6.5f, wolf.NavigationAgent.Speed);
            // Pursuit runs at 6.5 and aims at the player's exact position; by the time it attacks,
            // the wolf has closed more than 4 units.
            Assert.Equal(player.CachedTransform.position, wolf.NavigationAgent.CurrentTarget);
            float distance = Flat(wolf.transform.position, player.CachedTransform.position);
            for (int i = 0; i < 300 && !(wolf.Behaviour.CurrentState is PredatorBehaviour.PredatorAttackState); i++)
            {
                Lives(wolf, 1);
            }
            Assert.IsType<PredatorBehaviour.PredatorAttackState>(wolf.Behaviour.CurrentState);
            Assert.True(Flat(wolf.transform.position, player.CachedTransform.position) < distance - 4f);
            float before = health.CurrentValue;
            // 50 frames of biting take 15 health, compared to 1 decimal.
            Lives(wolf, 50);
            Assert.Equal(before - 15f, health.CurrentValue, 1);

            wolf.Hit(Item("ak47"), 3f);
            Assert.False(wolf.IsAlive());
            Assert.IsType<PredatorBehaviour.PredatorDeathState>(wolf.Behaviour.CurrentState);
            Assert.IsType<Controllers.MainManagers.EventBus.Messages.KilledByPlayerMessage>(Assert.Single(_messages));
            EventBus.Instance.Unsubscribe(Topic.KilledByPlayer, this);
            // After its death, 50 more frames take no further health.
            Lives(wolf, 50);
            Assert.Equal(before - 15f, health.CurrentValue, 1);
        }

        [Fact]
        public void ADeerNearThePlayerFleesAwayFromThem()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var deer = PlaceAnimal<HerbivoreAnimal>(AnimalType.Deer, player.CachedTransform.position + new Vector3(6, 0, 0));
            // The navigation mesh finds nothing: the deer runs to a point of its habitat's area, which lies beyond it.
            var area = new Mesh { vertices = new[] { new Vector3(30, 0, -5), new Vector3(40, 0, 0), new Vector3(30, 0, 5) }, triangles = new[] { 0, 1, 2 } };
            deer.Habitat.gameObject.AddComponent<MeshFilter>().sharedMesh = area;

            for (int i = 0; i < 300 && !(deer.Behaviour.CurrentState is HerbivoreFormBehaviour.HerbivoreFearState); i++)
            {
                Lives(deer, 1);
            }
            Assert.IsType<HerbivoreFormBehaviour.HerbivoreFearState>(deer.Behaviour.CurrentState);
            // Fleeing runs at 7, against 1.5 for walking; 20 frames must add more than 2 units of
            // distance from the player.
            Assert.Equal(7f, deer.NavigationAgent.Speed);
            float distance = Flat(deer.transform.position, player.CachedTransform.position);
            Lives(deer, 20);
            Assert.True(Flat(deer.transform.position, player.CachedTransform.position) > distance + 2f);
        }

        [Fact]
        public void AKnifeBlowOfThePlayerTakesADeersHealth()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var deer = PlaceAnimal<HerbivoreAnimal>(AnimalType.Deer, player.CachedTransform.position + new Vector3(2, 0, 0));

            // the knife taken in hand by its quick slot; one press of the attack button facing the deer: 80 - 20
            GameStart.InHand(player, "knife");
            GameStart.Face(player, deer);
            GameStart.Attack(player);
            Assert.Equal(60f, deer.CurrentHp);
        }

        [Fact]
        public void AP90ShotAndAShotgunShotOfThePlayerTakeADeersHealth()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var deer = PlaceAnimal<HerbivoreAnimal>(AnimalType.Deer, player.CachedTransform.position + new Vector3(6, 0, 0));

            // each loaded gun taken in hand by its quick slot; one press of the attack button facing the deer: 80 - 30 - 60
            foreach (var (gun, hp) in new[] { ("p90", 50f), ("shotgun", -10f) })
            {
                var weapon = (Controllers.World.Base.FireWeaponItemHolder)FactoryManager.ItemHolderFactory.GetItem(gun);
                // One round each, so each gun fires exactly one shot per press.
                weapon.AmmoAmount = 1;
                GameStart.InHand(player, weapon);
                GameStart.Face(player, deer, 5f);
                GameStart.Attack(player);
                // Comparing tuples puts the gun's name in any failure message: 80 - 30 = 50 after
                // the P90, 50 - 60 = -10 after the shotgun, so health here goes below 0.
                Assert.Equal((gun, hp), (gun, deer.CurrentHp));
            }
        }

        [Fact]
        public void ADeadAnimalsLootGoesIntoThePlayersInventoryByTakeAll()
        {
            var player = GameStart.ToStartIsland().LevelManager.Player;
            var inventory = player.InventoryController.PlayerInventory;
            var deer = PlaceAnimal<HerbivoreAnimal>(AnimalType.Deer, player.CachedTransform.position + new Vector3(2, 0, 0));
            // Killed first: as the deer test shows, the loot gives a hint only after death.
            deer.Hit(Item("ak47"), 3f);

            GameStart.UseFacing(player, deer);
            var panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            Assert.True(panel.IsShowing);
            // The take-all button is found by its path in the panel and clicked through its
            // UIEventListener, as a tap would.
            var takeAll = panel.transform.Find("RightButtons/Second").gameObject;
            UIEventListener.Get(takeAll).onClick(takeAll);

            // Only a range of raw meat is checked: 2 to 4.
            Assert.InRange(inventory.GetAmountResourceByName("raw_meat"), 2, 4);
        }
    }
}
