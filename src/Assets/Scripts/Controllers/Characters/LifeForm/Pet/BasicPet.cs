/*
 * Provides a pet's shared runtime. Either Initialize (fresh stats: zero hunger, full energy) or
 * SetSaveModel (template looked up by saved name, saved stats) runs MainInitialize, which wires
 * the animator, audio, player and a navigation agent on the player's runtime-baked nav mesh; a
 * subclass hook runs after that. Unity's Update then drains energy, raises hunger, steps the agent
 * and calls OnUpdate each frame, with both stats clamped to 0–100. Agent events choose walk or run
 * animations and forward arrivals to subclasses, and ManualDestroy unhooks these events before
 * destroying the object.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.LifeFormNavigation;
using Models;
using Models.Interactive.Interfaces;
using Models.SaveModels.Pet;
using UnityEngine;

namespace Controllers.Characters.LifeForm.Pet
{
    public class BasicPet : MonoBehaviour
    {
        #region Fields
        protected PlayerViewController _player;
        private SoundManager _soundManager;
        private bool _initialized;
        #endregion

        #region Properties

        public PetTemplate Template { get; protected set; }
        public AudioSource EntityAudioSource { get; protected set; }
        public CharacterAndNavMeshAgent CharacterNavMeshAgent { get; protected set; }
        public float SqrDistanceToPlayer { get; protected set; }
        public Animator Animator { get; protected set; }
        public List<string> AnimationStates { get; protected set; }
        public float Hunger{ get; protected set; }
        public float Energy { get; protected set; }
        
        #endregion

        #region Main
        /// <summary>
        /// Stats are set before MainInitialize, and OnInitialize runs last so subclasses see a
        /// fully wired agent.
        /// </summary>
        public void Initialize(PetTemplate template)
        {
            Template = template;
            Hunger = 0f;
            Energy = 100f;
            MainInitialize();
            OnInitialize(template);
        }

        /// <summary>
        /// Saved Hunger and Energy are applied after MainInitialize and before OnSetSaveModel, so
        /// subclass restore logic can adjust them further.
        /// </summary>
        public void SetSaveModel(PetSaveModel saveModel)
        {
            Template = ModelsManager.ModelsData.Pets[saveModel.TemplateName];
            MainInitialize();
            Hunger = saveModel.Hunger;
            Energy = saveModel.Energy;
            OnSetSaveModel(saveModel);
        }

        private void MainInitialize()
        {
            Animator = GetComponent<Animator>();
            EntityAudioSource = GetComponent<AudioSource>();
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _soundManager = GameManager.Instance.SoundManager;
            CharacterNavMeshAgent = GetComponent<CharacterAndNavMeshAgent>();
            CharacterNavMeshAgent.Initialize();
            // Pets move on the nav mesh baked around the player, in the "RuntimeBake" area, rather
            // than on a spawn zone's mesh.
            CharacterNavMeshAgent.SetCurrentNavMeshBox(_player.LocalNavMeshBuilder, "RuntimeBake");
            CharacterNavMeshAgent.StoppingDisance = 2.5f;
            CharacterNavMeshAgent.OnTargetReached += OnReachTarget;
            CharacterNavMeshAgent.OnMovingStateChanged += OnMoveStateChanged;
            _initialized = true;
        }

        public virtual PetSaveModel GetSaveModel()
        {
            // SaveTime records local DateTime.Now; DogPet uses it on restore to work out how long
            // the pet was away.
            PetSaveModel saveModel = new PetSaveModel(null)
            {
                TemplateName = Template.Name,
                Hunger = Hunger,
                Energy = Energy,
                SaveTime = DateTime.Now
            };
            return saveModel;
        }

        protected virtual void OnInitialize(PetTemplate template)
        {
        }

        protected virtual void OnSetSaveModel(PetSaveModel saveModel)
        {
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs from Unity's own Update, unlike wild animals' ManualUpdate, and skips until
        /// initialised or while there is no player. Stats change before the agent and subclass
        /// steps, so OnUpdate sees this frame's values.
        /// </summary>
        private void Update()
        {
            if (!_initialized || _player == null)
            {
                return;
            }

            var fDelta = Time.deltaTime;
            UpdateEnergy(fDelta);
            UpdateHunger(fDelta);
            
            
            CharacterNavMeshAgent.ManualUpdate(fDelta);
            
            OnUpdate(fDelta);
        }

        protected virtual void OnUpdate(float delta)
        {
        }

        protected virtual void OnReachTarget(bool isStuck)
        {
        }
        #endregion

        #region Main
        /// <summary>
        /// Unsubscribes both agent handlers before destroying the GameObject.
        /// </summary>
        public void ManualDestroy()
        {
            if (CharacterNavMeshAgent != null)
            {
                CharacterNavMeshAgent.OnTargetReached -= OnReachTarget;
                CharacterNavMeshAgent.OnMovingStateChanged -= OnMoveStateChanged;
            }

            Destroy(gameObject);
        }

        public void MoveToPlayer()
        {
            if (_player == null)
            {
                return;
            }

            CharacterNavMeshAgent.MoveToPoint(_player.CachedTransform.position);
        }

        public void UpdateDistanceToPlayer()
        {
            if (_player == null)
            {
                return;
            }

            SqrDistanceToPlayer =
                (CharacterNavMeshAgent.CachedTransform.position - _player.CachedTransform.position)
                .sqrMagnitude;
        }

        /// <summary>
        /// Returns Vector3.zero when there is no player.
        /// </summary>
        public Vector3 GetPlayerPosition()
        {
            if (_player == null)
            {
                return Vector3.zero;
            }

            return _player.CachedTransform.position;
        }

        /// <summary>
        /// Resets every listed trigger first, so only the requested one is pending. The subclass
        /// fills AnimationStates, and it must be set before the agent reports a move.
        /// </summary>
        public void SetAnimationState(string animState)
        {
            foreach (string state in AnimationStates)
            {
                Animator.ResetTrigger(state);
            }

            Animator.SetTrigger(animState);
        }

        public void PlaySound(string soundName)
        {
            if (EntityAudioSource != null)
            {
                _soundManager.PlayWorldObjectSound(soundName, EntityAudioSource, false);
            }
        }
        #endregion

        #region Events
        public void UpdateEnergy(float delta)
        {
            // Energy falls by EnergyPerSecond per second, for example 0.5 × 0.02 s = 0.01 per
            // frame, and is then clamped.
            Energy -= Template.EnergyPerSecond * delta;
            CheckEnergyStat();
        }

        public void UpdateHunger(float delta)
        {
            // Hunger grows at HungerPerSecond and is capped at 100.
            Hunger += Template.HungerPerSecond * delta;
            CheckHungerStat();
        }

        /// <summary>
        /// Keeps Energy within 0..100 after any change.
        /// </summary>
        protected void CheckEnergyStat()
        {
            if (Energy > 100)
            {
                Energy = 100;
            }
            else
            {
                if (Energy < 0)
                {
                    Energy = 0;
                }
            }
        }

        protected void CheckHungerStat()
        {
            if (Hunger > 100)
            {
                Hunger = 100;
            }
            else if (Hunger < 0)
            {
                Hunger = 0;
            }
        }

        /// <summary>
        /// Only "walk" and "swim" change the animation. "walk" plays Run when the agent's speed is
        /// above the template's WalkSpeed and Walk otherwise; swimming reuses Walk. Any other state
        /// leaves the current trigger in place.
        /// </summary>
        private void OnMoveStateChanged(string state)
        {
            if (state == "walk")
            {
                if (CharacterNavMeshAgent.Speed > Template.WalkSpeed)
                {
                    SetAnimationState("Run");
                }
                else
                {
                    SetAnimationState("Walk");
                }
            }
            else if (state == "swim")
            {
                SetAnimationState("Walk");
            }
        }
        #endregion
    }
}
