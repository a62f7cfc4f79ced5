/*
 * A code door that also teleports. It shows the same "DoorWithCodeDialogView" dialog as its base
 * but adds an "ImTeleport" flag to the dialog data.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.World;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.Mechanics
{
    [RequireComponent(typeof(TeleportToScene))]
    public class BunkerDoor: DoorWithCode, IBaseInteractive
    {
        public new void Init(GameManager gameManager)
        {
            base.Init(gameManager);
        }

        /// <summary>
        /// Declared with new, this version runs when called through a BunkerDoor reference or
        /// through IBaseInteractive, which this class re-implements. A call through a DoorWithCode
        /// reference runs the base Use.
        /// </summary>
        public new bool Use(PlayerViewController pvc = null)
        {
            if (Initialized)
            {
                var displayDict = new Dictionary<string, object>();
                displayDict.Add("door", this);
                displayDict.Add("ImTeleport", true);

                GameManager.DisplayManager.ShowDialogView("DoorWithCodeDialogView", displayDict);
            }
            
            return true;
        }
    }
}
