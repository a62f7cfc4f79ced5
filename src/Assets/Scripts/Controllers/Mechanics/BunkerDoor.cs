/*
 * A coded door that needs a TeleportToScene component. Its Use opens the same code dialog as
 * DoorWithCode but adds an ImTeleport flag. Because the class lists IBaseInteractive again, calls
 * made through that interface reach this Use rather than the hidden base one.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Controllers.Mechanics
{
    [RequireComponent(typeof(TeleportToScene))]
    public class BunkerDoor : DoorWithCode, IBaseInteractive
    {
        public new void Init(GameManager gameManager)
        {
            base.Init(gameManager);
        }

        public new bool Use(PlayerViewController pvc = null)
        {
            if (Initialized)
            {
                GameManager.DisplayManager.ShowDialogView("DoorWithCodeDialogView", new Dictionary<string,object>
                    {{"door", this}, {"ImTeleport", true }});
            }
            return true;
        }
    }
}
