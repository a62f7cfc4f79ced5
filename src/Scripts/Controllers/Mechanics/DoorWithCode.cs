/*
 * An interactive door guarded by a code, whose open state and password go into the save system.
 * Init stores the game manager and the global id component and marks the door ready; until then,
 * Use shows nothing but still returns true. Using the door shows the "DoorWithCodeDialogView"
 * dialog with this door in its data. Open and Close only flip IsOpen and are virtual so subclasses
 * can extend them. On save, the open state, password and world id are written; on load, only
 * IsOpen is read back.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Controllers.Mechanics
{
    [RequireComponent(typeof(GlobalIDComponent))]
    public class DoorWithCode : GameObjectMainComponent, IBaseInteractive
    {
        public string Password;
        public bool IsOpen;

        protected GameManager GameManager;
        protected bool Initialized;

        public GlobalIDComponent GlobalIdComponent { get; private set; }

        public int PasswordLength => Password.Length;

        public GameObject MainGameObject { get; set; }
        public int GlobalId { get; set; }

        public void Init(GameManager gameManager)
        {
            GameManager = gameManager;

            GlobalIdComponent = GetComponent<GlobalIDComponent>();
            
            if (Password == string.Empty)
            {
                for (int i = 0; i < PasswordLength; i++)
                {
                    Password += "0";
                }
            }

            Initialized = true;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            DoorSaveModel saveModel = new DoorSaveModel();
            saveModel.IsOpen = IsOpen;
            saveModel.Password = Password;
            // GlobalIdComponent is assigned only in Init, so saving requires Init to have run
            // first.
            saveModel.WorldId = GlobalIdComponent.WorldId;

            return saveModel;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            // A save model of any other type leaves the door unchanged.
            if (saveModel is DoorSaveModel doorSaveModel)
            {
                IsOpen = doorSaveModel.IsOpen;
            }
        }
        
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
                var displayDict = new Dictionary<string, object>();
                displayDict.Add("door", this);

                GameManager.DisplayManager.ShowDialogView("DoorWithCodeDialogView", displayDict);
            }
            
            return true;
        }
    }
}
