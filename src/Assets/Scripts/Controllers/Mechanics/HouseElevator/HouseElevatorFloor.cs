/*
 * Marks one elevator stop on a construction object and keeps the elevator's floor map in step with
 * building changes. The controller assigns FloorId and ElevatorController, and setting the
 * controller also points this floor's button Activator at the controller's
 * HouseElevatorActivatedObject. A freshly built floor asks the main object of its parent placer to
 * have its controller rebuild. When its own construction is destroyed, it destroys the shaft
 * placed on it and tells its controller to rebuild.
 */
using Controllers.MainManagers.EventBus;
using Models;
using Models.Interactive.Electricity;
using Models.MapConstructions;
using Models.MovementObjects;
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Controllers.Mechanics.HouseElevator
{
    public class HouseElevatorFloor : GameObjectIndependentComponent, ISubscriber
    {
        public InteractiveActivator Activator; //Ссылка на кнопку.
        public int FloorId; //Номер этажа.
        public WayPoint WayPoint; //Ссылка на WayPoint для конкретного этажа.

        HouseElevatorController _elevatorController;
        ConstructionObject _construction;

        public HouseElevatorController ElevatorController
        {
            get { return _elevatorController; }
            set
            {
                _elevatorController = value;
                // Activator must already be assigned, because the setter writes to it.
                Activator.LinkedObject = value.GetComponent<HouseElevatorActivatedObject>();
            }
        }

        //Инициализация из конструктора
        public override void Initialize(TemplateBase template)
        {
            InitializeMainData();

            //Если на свежепостроенную стройку можно поставить шахту то обновляем лифт.
            var component = _construction.ParentPlacer.MainObject.GetComponent<HouseElevatorFloor>();
            // The new floor has no controller of its own yet, so the update goes through the floor
            // it sits on. Nothing happens if that floor is missing or not yet linked.
            if (component != null && component.ElevatorController != null)
            {
                component.ElevatorController.OnElevatorShaftChanged();
            }
        }

        //Инициализация из сейва
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // On load, the construction lookup waits for the restore event.
            EventBus.Instance.Subscribe(Topic.ConstructionRestoreFinished, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            InitializeMainData();
        }

        void InitializeMainData()
        {
            _construction = GetComponent<ConstructionObject>();
            if (_construction != null)
            {
                // Hooks destruction of the construction so the shaft above and the elevator map
                // are updated.
                _construction.OnConstructionDestroy += OnMainObjectDestroy;
            }
        }

        void OnDestroy()
        {
            if (_construction != null)
            {
                _construction.OnConstructionDestroy -= OnMainObjectDestroy;
            }
            
            EventBus.Instance.Unsubscribe(Topic.ConstructionRestoreFinished, this);
        }

        void OnMainObjectDestroy()
        {
            if (_construction != null)
            {
                // The shaft on top goes with this one before the controller rebuilds its floor
                // list from the foundation.
                var elevatorShaft = _construction.GetObjectInPlacerType("elevator_shaft");
                if (elevatorShaft != null)
                {
                    elevatorShaft.ManualDestroy();
                }

                if (ElevatorController != null)
                {
                    ElevatorController.OnElevatorShaftChanged();
                }
            }
        }
    }
}
