/*
 * Represents a vehicle on the global map, built from a VehicleTemplate and an optional save model.
 * When CurrentScene is empty, the transport's pose is its world transform; otherwise the pose is a
 * local position and rotation kept in properties. Init restores from the save model, and
 * GetSaveModel writes the current state back into the same model instance.
 */
using System;
using Models.SaveModels.Transport;
using Models.Transport;
using UI.UiHelpScripts;
using UnityEngine;

namespace Controllers.Map
{
    public class MapTransportController : MonoBehaviour
    {
        public string CurrentScene;
        public VehicleTemplate TransportTemplate { get; private set; }
        public string TransportId { get; private set; }
        public Vector3 LocalPosition { get; private set; }
        public Vector3 LocalRotation { get; private set; }

        public Transform CachedTransform { get; private set; }
        private GlobalTransportSaveModel _saveModel;

        public void Init(VehicleTemplate transportValue, GlobalTransportSaveModel saveModel = null)
        {
            CachedTransform = transform;
            TransportTemplate = transportValue;

            if (saveModel == null)
            {
                // A new transport gets a fresh model for its template type, and TransportId stays
                // empty so that an id is generated below.
                _saveModel = GlobalTransportSaveModel.CreateModelFromSaveType(TransportTemplate.Type);
            }
            else
            {
                _saveModel = saveModel;
                TransportId = _saveModel.TransportId;
                CurrentScene = _saveModel.CurrentScene;
                if (string.IsNullOrEmpty(CurrentScene))
                {
                    // With no current scene the saved pose is world space and is applied to the
                    // transform; inside a scene it is only stored as local values.
                    CachedTransform.position = _saveModel.Position;
                    CachedTransform.eulerAngles = _saveModel.Rotation;
                }
                else
                {
                    UpdateLocalPosition(saveModel.Position, saveModel.Rotation);
                }
            }

            // This also covers saves whose TransportId is empty.
            if (string.IsNullOrEmpty(TransportId))
            {
                TransportId = GenerateId();
            }
        }

        public GlobalTransportSaveModel GetSaveModel()
        {
            _saveModel.TransportId = TransportId;
            _saveModel.TransportName = TransportTemplate.Name;
            _saveModel.CurrentScene = CurrentScene;
            // This mirrors Init, so a save taken and then loaded keeps the pose in the same space
            // it was written from.
            if (string.IsNullOrEmpty(CurrentScene))
            {
                _saveModel.Position = CachedTransform.position;
                _saveModel.Rotation = CachedTransform.eulerAngles;
            }
            else
            {
                _saveModel.Position = LocalPosition;
                _saveModel.Rotation = LocalRotation;
            }

            return _saveModel;
        }

        public void UpdateLocalPosition(Vector3 localPosition, Vector3 localRotation)
        {
            LocalPosition = localPosition;
            LocalRotation = GameHelper.ConstrainRotationTo180Deg(localRotation);
        }

        private string GenerateId()
        {
            // The tick count and a random value from 0 to 999 are joined as text; for example,
            // ticks 1234 and 42 give "123442".
            return DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 1000).ToString();
        }
    }
}
