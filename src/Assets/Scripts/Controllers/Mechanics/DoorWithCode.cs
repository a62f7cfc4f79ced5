/*
 * A door guarded by a code. Init caches the GameManager and the GlobalIDComponent, and Use then
 * opens DoorWithCodeDialogView with the door passed in. Saving writes the open flag, the password
 * and the world id into a DoorSaveModel; loading restores only IsOpen.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Assets.Scripts.Controllers.Mechanics
{
    [RequireComponent(typeof(GlobalIDComponent))]
    public class DoorWithCode : Models.Interactive.GameObjectMainComponent,IBaseInteractive
    {
        protected GameManager GameManager;
        public string Password;
        public bool IsOpen;
        public int PasswordLength => Password.Length;

        public GlobalIDComponent GlobalIdComponent { get; private set; }

        /// <summary>
        /// Until Init sets this flag, Use shows nothing but still returns true.
        /// </summary>
        protected bool Initialized;

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }

        public void Init(GameManager gameManager)
        {
            GameManager = gameManager;
            GlobalIdComponent = GetComponent<GlobalIDComponent>();
            if (Password == string.Empty)
            {
                for (var i = 0; i < PasswordLength; i++)
                {
                    Password += "0";
                }
            }
            Initialized = true;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            return new DoorSaveModel
            {
                IsOpen = IsOpen,
                Password = Password,
                WorldId = GlobalIdComponent.WorldId
            };
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var baseModel = saveModel as DoorSaveModel;

            // A save model of any other type is ignored, leaving the door's state as it is.
            if (baseModel != null)
            {
                IsOpen = baseModel.IsOpen;
            }
        }

        /// <summary>
        /// Open and Close only flip the flag; they are virtual so that subclasses can add
        /// behaviour.
        /// </summary>
        public virtual void Open()
        {
            IsOpen = true;
        }

        public virtual void Close()
        {
            IsOpen = false;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            if (Initialized)
            {
                GameManager.DisplayManager.ShowDialogView("DoorWithCodeDialogView", new Dictionary<string, object> { { "door", this } });
            }
            return true;
        }
    }
}
