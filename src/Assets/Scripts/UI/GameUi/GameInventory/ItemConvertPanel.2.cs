/*
 * Base panel for item converters. On initialization it passes the "startable_object" show
 * parameter to SetConverterObject. The other methods are virtual with empty bodies, so calling
 * them on this type has no effect.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ItemConvertPanel : UiBasePanelView
    {
        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (ShowParams != null)
            {
                // The as cast yields null when the parameter is not an IStartable, and
                // SetConverterObject then receives null.
                SetConverterObject(ShowParams["startable_object"] as IStartable);
            }
        }

        public virtual void StartConvert(GameObject go)
        {
        
        }

        public virtual void StopConvert(GameObject go)
        {
        
        }
        
        public virtual void SetConverterObject(IStartable mainObject)
        {

        }

        public virtual void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
        }

        public virtual void Refresh()
        {
        
        }
    }
}
