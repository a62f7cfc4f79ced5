/*
 * Turns item models into live scene objects and keeps the world registries in step. Init must run
 * first: it stores the game manager that every creation path dereferences, and it makes the root
 * that ground-placed objects are parented under. Pickable items are spawned with no parent, added
 * to WorldObjectsPool and announced in the player's log. Ground-placed objects all go through
 * CreateWorldObject and then go to the placed-item manager, to the farming manager or, for
 * airdrops, straight back to the caller. Removal only drops pool entries by GlobalId.
 */
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.MultiplayerWorld
{
  public class WorldObjectsCreator : MonoBehaviour
  {
    private Controllers.GameManager _gameManager;
    private GameObject _groundPlacedRoot;

    #region Init

    /// <summary>
    /// Each call makes a new root object, so a second Init leaves earlier objects under the old
    /// root and parents later ones under the new one.
    /// </summary>
    public void Init(Controllers.GameManager gameManager)
    {
      _gameManager = gameManager;

      // Создать корневой элемент для объектов, которые ставятся на землю
      _groundPlacedRoot = new GameObject("GroundObjects");
    }

    #endregion

    #region WorldItem

    // Создать на карте предметы, которые можно подбирать
    public void CreateWorldItem(ItemHolder itemHolder, Vector3 position, Vector3 rotation, int itemId = -1)
    {
      GameObject worldItem = null;
      WorldItem worldItemComonent = null;

      // The object is built from the item's DefaultSpawnPrefab with no parent, so pickable items
      // do not sit under the ground root. The prefab must carry a WorldItem component, otherwise
      // GetComponent returns null and the Init call throws.
      worldItem = Controllers.GameResourcesManager.InstantiateFromReference(itemHolder.Item.DefaultSpawnPrefab, null, false);
      worldItemComonent = worldItem.GetComponent<WorldItem>();
      worldItemComonent.Init(_gameManager, itemHolder);

      // Задать Id
      if (itemId != -1)
      {
        // Only an explicit id replaces the one the component has after Init. With -1 that id is
        // kept, and itemId is passed to the pool unchanged either way.
        worldItemComonent.GlobalId = itemId;
      }

      // Положить на траву
      worldItem.transform.position = position;

      // Добавить в список предметов карты
      WorldObjectsPool.AddWorldItem(worldItemComonent, itemId);

      // The localized template gets the localized item name as its first format argument. Showing
      // it needs LevelManager.Player to be set.
      var logText = string.Format(Localization.Get("item_was_dropped_on_the_ground"), Localization.Get(itemHolder.Item.LocalizedName));
      _gameManager.LevelManager.Player.PlayerUiController.ShowLogText(logText);

    }

    public void RemoveWorldItem(WorldItem item)
    {
      // Only the pool entry keyed by GlobalId is dropped; nothing here destroys the GameObject.
      WorldObjectsPool.RemoveWorldItem(item.GlobalId);
    }

    #endregion

    #region GroundPlacementObject

    /// <summary>
    /// Создать в мире предмет, который строится
    /// </summary>
    /// <param name="item">Модель устанавливаемого предмета</param>
    public void CreateGroundPlacementObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
    {
      var worldObject = CreateWorldObject(item, position, rotation);

      // Components are initialized before the placed-item manager is told about the object.
      InitIfNeeded(worldObject, item);

      _gameManager.LevelManager.GroundPlacedItemsManager.ItemPlaced(item, worldObject);
    }

    /// Создать в мире объект для добычи
    public void CreateFarmingObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
    {
      // Unlike placed objects, farming objects skip InitIfNeeded and go straight to the farming
      // manager.
      var worldObject = CreateWorldObject(item, position, rotation);

      _gameManager.LevelManager.FarmingManager.ItemPlaced(item, worldObject);
    }

    // Аирдроп
    public GameObject CreateAirdropObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
    {
      // Airdrops get no component init and no manager registration; the caller receives the object
      // and handles it.
      var worldObject = CreateWorldObject(item, position, rotation);

      return worldObject;
    }

    public void RemoveGroundPlacementObject(IBaseInteractive item)
    {
      WorldObjectsPool.RemoveGroundPlacedItem(item.GlobalId);
    }

    #endregion

    #region ResourceSpawner

    public void RemoveResourceSpawner(ResourceProducer item)
    {
    }

    #endregion

    #region Utilities

    private void InitIfNeeded(GameObject go, ItemGroundPlaced item)
    {
      // Only the prefab's root object is searched, not its children.
      var initableComponent = go.transform.GetComponent<IInitializable>();
      if (initableComponent != null)
      {
        initableComponent.Init(_gameManager);
      }

      if (!string.IsNullOrEmpty(item.ElectricPartType))
      {
        InitElectricPart(item, go);
      }
    }

    private void InitElectricPart(ItemBase item, GameObject constructionGo)
    {
      // A switchable consumer takes priority. Otherwise the object must carry an
      // ElectricitySystemPart, or the calls below throw on null. In both branches the part type is
      // set before Init.
      var worldElectricCrafter = constructionGo.GetComponent<Interactive.Electricity.Base.ElectricSwitchableConsumerComponent>();
      if (worldElectricCrafter != null)
      {
        worldElectricCrafter.SetPartTypeByItem(item);
        worldElectricCrafter.Init(_gameManager, item);
      }
      else
      {
        var worldElectricPart = constructionGo.GetComponent<Interactive.Electricity.ElectricitySystemPart>();
        worldElectricPart.SetPartTypeByItem(item);
        worldElectricPart.Init(_gameManager, item);
      }
    }

    private GameObject CreateWorldObject(ItemGroundPlaced item, Vector3 position, Vector3 rotation)
    {
      var go = Controllers.GameResourcesManager.InstantiateFromReference(item.Prefab, _groundPlacedRoot, false);
      go.transform.position = position;
      // Rotation is taken as Euler angles in degrees, so (0, 90, 0) turns the object a quarter
      // turn about Y.
      go.transform.rotation = Quaternion.Euler(rotation);

      return go;
    }

    #endregion
  }
}
