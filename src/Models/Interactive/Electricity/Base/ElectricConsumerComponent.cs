/*
 * Makes an object an electricity consumer whose fixed Consumption comes from its item template's
 * ElectricProperties. Both creation paths register it with ElectricityManager. A loaded consumer
 * only remembers the saved switch id, and RestoreLink later turns it into a real link. Linking
 * goes through the private SetSwitch, which keeps at most one parent switch by removing the
 * consumer from the old switch before adding it to the new one. Work state changes are published
 * as consumer_state_changed.
 */
using Controllers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Technics;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using Models.Interactive.Electricity.Base.ControlUnit;
using UnityEngine;

namespace Models.Interactive.Electricity.Base
{
    public class ElectricConsumerComponent : GameObjectIndependentComponent
    {
        /// <summary>
        /// Meant to be set through SetWorkState, which also publishes the change.
        /// </summary>
        public DeviceWorkState WorkState;
        public ModelViewEventLink ModelViewEventLink;
        
        public float Consumption { get; private set; }

        private ElectricSwitchComponent _parentSwitch;
        
        private ElectricityManager _electricityManager;
        /// <summary>
        /// Switch id read from the save and held until RestoreLink runs.
        /// </summary>
        private string _parentIdFromModel;
        
        /// <summary>
        /// Starts as ItemBase.ItemBaseNull and is replaced from the template or the save.
        /// </summary>
        private ItemBase _baseItem = ItemBase.ItemBaseNull;
        
        private bool _isInitialized;

        /// <summary>
        /// Writes the parent switch's LineId, or none when the consumer is unlinked.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            ElectricConsumerSaveModelComponent saveModel = new ElectricConsumerSaveModelComponent();

            saveModel.SwitchId = _parentSwitch != null ? _parentSwitch.LineId : "none";
            
            return saveModel;
        }
        
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel componentOfSaveModel = 
                saveModel.GetComponentByType(ElectricConsumerSaveModelComponent.StringName);
            
            if (componentOfSaveModel != null)
            {
                ElectricConsumerSaveModelComponent electricConsumerData =
                    componentOfSaveModel as ElectricConsumerSaveModelComponent;

                // The template is looked up by the save's template name, so Consumption comes from
                // the item pool, not from the save.
                _baseItem = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);
                SetTemplate();
                
                OnObjectCreated();
                
                _parentIdFromModel = electricConsumerData.SwitchId;
                _electricityManager.AddPowerConsumer(this);

                _isInitialized = true;
            }
        }
        
        /// <summary>
        /// If item is not an ItemBase, the cast gives null, SetTemplate logs an error and
        /// Consumption stays 0.
        /// </summary>
        public override void Initialize(TemplateBase item)
        {
            _baseItem = item as ItemBase;
            
            OnObjectCreated();
            SetTemplate();
            
            _electricityManager.AddPowerConsumer(this);
            
            _isInitialized = true;
        }

        #region Control link to ECU

        public void RestoreLink()
        {
            SetSwitch(_parentIdFromModel);
        }

        /// <summary>
        /// Clears the reference without calling RemoveConsumer on the switch, unlike
        /// DisconnectFromCurrentSwitch.
        /// </summary>
        public void EraseLinkToSwitch()
        {
            _parentSwitch = null;
        }

        #endregion
        
        private void OnObjectCreated()
        {
            _electricityManager = ElectricityManager.Instance;
            
            ModelViewEventLink = new ModelViewEventLink();
        }

        private void SetTemplate()
        {
            if (_baseItem != null)
            {
                Consumption = _baseItem.ElectricProperties.PowerConsumption;
            }
            else
            {
                Debug.LogError($"{gameObject.name} Consumption wasnt set");
            }
        }
        
        public ItemBase GetItemBaseTemplate()
        {
            return _baseItem;
        }
        
        /// <summary>
        /// Publishes on every call, even when the state does not change.
        /// </summary>
        public void SetWorkState(DeviceWorkState workState)
        {
            WorkState = workState; 
            ModelViewEventLink.Publish("consumer_state_changed", WorkState);
        }
        
        /// <summary>
        /// Returns an empty string when unlinked, whereas GetModel writes none.
        /// </summary>
        public string GetParentSwitchId()
        {
            if (_parentSwitch != null)
            {
                return _parentSwitch.LineId; 
            }
            else
            {
                return string.Empty;
            }
        }

        public void SetSwitch(string switchId)
        {
            SetSwitch(_electricityManager.GetSwitchById(switchId));
        }
        
        /// <summary>
        /// A null switch disconnects the consumer; passing the current switch again does nothing,
        /// so the consumer is never added twice.
        /// </summary>
        private void SetSwitch(ElectricSwitchComponent newSwitch)
        {
            if (newSwitch == null)
            {
                DisconnectFromCurrentSwitch();
            }
            else if (newSwitch != _parentSwitch)
            {
                ConnectToNewSwitch(newSwitch);
            }
        }

        /// <summary>
        /// Detaching first keeps the consumer listed on only one switch.
        /// </summary>
        private void ConnectToNewSwitch(ElectricSwitchComponent newSwitch)
        {
            DisconnectFromCurrentSwitch();
            
            _parentSwitch = newSwitch;
            _parentSwitch.AddConsumer(this);
        }

        private void DisconnectFromCurrentSwitch()
        {
            if (_parentSwitch != null)
            {
                _parentSwitch.RemoveConsumer(this);
                _parentSwitch = null;
            }
        }

        /// <summary>
        /// Leaves its switch before unregistering from the manager.
        /// </summary>
        public override void OnManualDestroy()
        {
            DisconnectFromCurrentSwitch();
            _electricityManager.RemovePowerConsumer(this);
        }
    }
}
