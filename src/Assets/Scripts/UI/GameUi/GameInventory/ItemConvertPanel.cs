using Controllers.InventoryData;
using Models.Interactive.Interfaces;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Panel for items converting logic. Item placing <-> fuel filling <-> item converting.
    /// </summary>
    public class ItemConvertPanel : UiBasePanelView
    {
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (ShowParams != null)
            {
                SetConverterObject(ShowParams["startable_object"] as IStartable);
            }
        }

        public virtual void StartConvert(GameObject go)
        {

        }

        public virtual void StopConvert(GameObject go)
        {

        }

        /// <summary>
        /// Setup panel inventory and create visuals,
        /// this method used if panel was shown over MessageDispatcher.
        /// </summary>
        public virtual void SetConverterObject(IStartable mainObject)
        {

        }

        /// <summary>
        /// Sets inventories for conversion panel.
        /// </summary>
        /// <param name="fuelInventory"></param>
        /// <param name="inputInventory"></param>
        /// <param name="outputInventory"></param>
        public virtual void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
        }

        /// <summary>
        /// Refreshes panel.
        /// </summary>
        public virtual void Refresh()
        {
            
        }
    }
}
