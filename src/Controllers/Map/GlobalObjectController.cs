/*
 * Base for objects placed on the global map. It keeps the world controller, the current map place,
 * and a local pose inside that place, along with the global position derived from it. A manual
 * update first runs the subclass hook OnManualUpdate and then publishes "on_manual_update" with
 * the delta time on the event link. ManualDestroy publishes "on_manual_destroy" on the same link.
 * A map place must be set before the local position is updated, because the global position is
 * computed through that place.
 */
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.GlobalWorldScripts;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalObjectController
    {
        protected GlobalWorldController _globalWorldController;
        
        public GlobalObjectController(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
            ModelViewEventLink = new ModelViewEventLink();
        }
        
        public ModelViewEventLink ModelViewEventLink { get; private set; }
        public Vector3 GlobalPosition { get; protected set; }
        public Vector3 GlobalRotation { get; protected set; }
        public GlobalMapPlace CurrentPlaceOnGlobalMap { get; protected set; }
        public Vector3 LocalPosition { get; protected set; }
        public Vector3 LocalRotation { get; protected set; }

        public void ManualDestroy()
        {
            ModelViewEventLink.Publish("on_manual_destroy", null);
        }
        
        public void UpdateLocalPosition(Vector3 localPosition, Vector3 localRotation)
        {
            // Returns early when both position and rotation equal the stored values. The check
            // uses Unity's Vector3 equality, which is approximate.
            if (LocalPosition == localPosition && LocalRotation == localRotation)
            {
                return;
            }
            
            LocalPosition = localPosition;
            LocalRotation = GameHelper.ConstrainRotationTo180Deg(localRotation);
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(LocalPosition);
        }

        public void UpdateLocalPosition(GlobalMapPlace globalMapPlace, Vector3 localPosition, Vector3 localRotation)
        {
            // The place is swapped before the pose update, so the global position is computed
            // against the new place.
            CurrentPlaceOnGlobalMap = globalMapPlace;
            UpdateLocalPosition(localPosition, localRotation);
        }

        public void SetCurrentPlace(GlobalMapPlace globalMapPlace)
        {
            CurrentPlaceOnGlobalMap = globalMapPlace;
        }

        public void ManualUpdate(float deltaTime)
        {
            // The subclass hook runs before the event is published, so listeners see the state
            // after this frame's update.
            OnManualUpdate(deltaTime);
            ModelViewEventLink.Publish("on_manual_update", deltaTime);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
            
        }

        public GlobalWorldController GetWorldController()
        {
            return _globalWorldController;
        }
        
    }
}
