/*
 * Scene object for a backpack lying in the world, paired with a GlobalBackpackController. SetModel
 * must be called first: it stores the controller and subscribes this view to its events. Using the
 * object asks the controller to pick the backpack up. An "on_manual_destroy" message unsubscribes
 * the view and destroys its GameObject.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.Map;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World
{
    public class BackpackSceneView : MonoBehaviour, IModelViewSubscriber, IBaseInteractive
    {
        private GlobalBackpackController _model;

        public void SetModel(GlobalBackpackController dataModel)
        {
            _model = dataModel;
            _model.ModelViewEventLink.Subscribe(this);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            _model.PickUp();
            return true;
        }

        public void ManualDestroy()
        {
            _model.ModelViewEventLink.Unsubscribe(this);
            Destroy(gameObject);
        }
        
        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_manual_destroy")
            {
                ManualDestroy();
            }
        }
    }
}
