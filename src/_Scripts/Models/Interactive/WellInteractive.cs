/*
 * Turns an empty container in a one-slot input into a filled one in a one-slot output, one unit
 * per click of the panel's start button. Start builds both inventories, hands them to an
 * ItemConvertPanel created from WellPanelPrefab and hides it, and Use then toggles that panel. The
 * well takes no damage and reports zero for both HP values.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.UI.InventoryControllers;
using UnityEngine;

public class WellInteractive : MonoBehaviour, IDestructibleThing, IInventoryThing, IBaseInteractive
{
    public GameObject WellPanelPrefab;

    public InventoryBase SourceInventory = new InventoryBase();
    public InventoryBase DestinationInventory = new InventoryBase();

    private GameManager _gameManager;
    private ItemConvertPanel _panel;


    private void Start()
    {
        _gameManager = FindObjectOfType<GameManager>();


        // Start has to run before Use or StartWell, because _panel is only assigned here.
        _panel = _gameManager.DisplayManager.ShowView(WellPanelPrefab) as ItemConvertPanel;
        SourceInventory.MaxSlotsAmount = 1;
        DestinationInventory.MaxSlotsAmount = 1;
        SourceInventory.Init();
        DestinationInventory.Init();
        _panel.InputInventory = SourceInventory;
        _panel.OutputInventory = DestinationInventory;
        _panel.Init(_gameManager);

        _panel.Hide();

        // Only the start button is hooked up, and each click runs exactly one conversion.
        UIEventListener.Get(_panel.StartConvertButton).onClick += StartWell;
    }

    public void StartWell(GameObject go = null)
    {
        // An empty input means there is nothing to convert. Once a stack is used up the slot is
        // set to null rather than left at zero, so this check sees it as empty.
        if (SourceInventory.Slots[0] == null)
            return;


        var slotItemHolder = SourceInventory.Slots[0];
        // Only items flagged IsEmptyPacking are converted, and anything else stays in the slot
        // untouched.
        if (slotItemHolder.Item.IsEmptyPacking == true)
        {
                // Example: three empty units in the input give one PackingItem unit per click.
                // Three clicks make three Add calls on the output and then clear the input slot to
                // null.
                PlaceResult(ItemHolderFactory.GetItem(slotItemHolder.Item.PackingItem, 1));
                slotItemHolder.ChangeAmount(-1);
                if (slotItemHolder.Amount == 0)
                    SourceInventory.Slots[0] = null;
                _panel.Refresh();
        }
    }

    /// <summary>
    /// Установить награду
    /// </summary>
    /// <param name="itemHolder"></param>
    private void PlaceResult(ItemHolder itemHolder)
    {
        DestinationInventory.Add(itemHolder);
        _panel.Refresh();
    }

    /// <summary>
    /// Использовать объект
    /// </summary>
    /// <returns></returns>
    public bool Use()
    {
        if (!_panel.IsShowing)
        {
            _panel.Show();
            _panel.Refresh();
        }
        else
        {
            _panel.Hide();
        }

        return true;
    }

    /// <summary>
    /// Повреждение объекта
    /// </summary>
    /// <param name="item"></param>
    public void Hit(ItemHolder item)
    {
    }

    /// <summary>
    /// Рассчитать исключительно остаток HP
    /// </summary>
    public float GetHp()
    {
        // Zero is returned for both HP values because the well keeps no strength.
        return 0;
    }

    /// <summary>
    /// Узнать макимальное кол-во HP
    /// </summary>
    /// <returns></returns>
    public float GetMaxHp()
    {
        return 0;
    }

    /// <summary>
    /// Забираем все ресурсы внутренностей
    /// </summary>
    /// <returns></returns>
    public System.Collections.Generic.List<InventoryBase> GetInventoryList()
    {
        return new System.Collections.Generic.List<InventoryBase> { SourceInventory, DestinationInventory };
    }

    /// <summary>
    /// Устанавливаем существующим ресурсам отображение в инвентаре конкретного объекта
    /// </summary>
    public void SetInventoryList(System.Collections.Generic.List<InventoryBase> inventoryList)
    {
        if (inventoryList != null && inventoryList.Count > 0)
        {
            // A non-empty list must hold two entries: index 0 becomes the input and index 1 the
            // output.
            SourceInventory = inventoryList[0];
            DestinationInventory = inventoryList[1];
        }
    }

    
}
