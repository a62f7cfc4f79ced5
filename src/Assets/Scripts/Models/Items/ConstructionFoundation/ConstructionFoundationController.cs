/*
 * Manages a buildable foundation as a stack of construction stages, each spawned from a prefab and
 * raised 4 units above the previous one. Init must run first: it sets up the stage list, creates
 * stage 0 and records the starting strength as the maximum. Hits lower strength until it reaches
 * zero, or a crowbar zeroes it at once. Destruction tells every stage, drops part of the recipe's
 * materials on the ground, logs each drop, removes the construction square and calls any destroy
 * callback.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;

public class ConstructionFoundationController : MonoBehaviour, IDestructibleThing
{
    public GameObject ConstrTargetsPrefab;
    public bool ConstructionMode = false;
    public ConstructionSquare ConstructionSquare;
    public List<ConstructionStageController> StagesControllers;
    public int CurrentMaxStage;
    public int CurrentStage;
    public float StrengthPoints;

    private float _maxHp;
    private ItemBase _baseItem;

    public GameManager GameManager { get; private set; }
    public Action OnDestroyAction;

    public void Init(ConstructionSquare constSquare, GameManager gameManager, ItemBase baseItem)
    {
        GameManager = gameManager;
        _baseItem = baseItem;
        StagesControllers = new List<ConstructionStageController>();

        ConstructionSquare = constSquare;
        // Starts at -1 so the AddStage call below raises it to 0 for the first stage.
        CurrentMaxStage = -1;
        AddStage();
        SetCurrentStage(0);

        // Whatever strength was set before Init becomes the ceiling that GetMaxHp reports.
        _maxHp = StrengthPoints;
    }

    public void EnableConstructionMode(bool enable)
    {
        ConstructionMode = enable;
        UpdateStageColliders();
    }
    public void UpdateStageColliders()
    {
        foreach (ConstructionStageController stageCont in StagesControllers)
        {
            if (stageCont != null)
            {
                stageCont.UpdateConstructionMode(ConstructionMode);
            }
        }
    }
    public void SetCurrentStage(int stage)
    {
        // Indexes past the last created stage are ignored, leaving CurrentStage unchanged.
        if (StagesControllers.Count > stage)
        {
            CurrentStage = stage;
        }
    }
    public void AddStage()
    {
        CurrentMaxStage += 1;

        GameObject go = NGUITools.AddChild(gameObject, ConstrTargetsPrefab);
        Vector3 pos = go.transform.localPosition;
        // Each stage sits 4 units above the previous one in local space, so stage 2 is raised by
        // 8.
        pos.y += CurrentMaxStage * 4;
        go.transform.localPosition = pos;

        ConstructionStageController constrStageCont = go.GetComponent<ConstructionStageController>();
        constrStageCont.Init(ConstructionSquare, CurrentMaxStage, this);
        StagesControllers.Add(constrStageCont);

    }

    public void Hit(ItemHolder item)
    {
        // A crowbar skips damage and tears the foundation down immediately.
        if (item.Item.Names.Contains("crowbar"))
        {
            StrengthPoints = 0;
            SelfDestroy();
            return;
        }

        StrengthPoints -= item.Item.BaseProperties.DamagePoints;
        if (StrengthPoints <= 0)
        {
            SelfDestroy();
        }
    }

    public float GetHp()
    {
        return StrengthPoints;
    }

    public float GetMaxHp()
    {
        return _maxHp;
    }

    public void SelfDestroy()
    {
        //удалить содержимое уровней и сообщить их стейджам, те сообщат о своей смерти всем своим частям;
        foreach (ConstructionStageController stageCont in StagesControllers)
        {
            stageCont.FoundationDestroyed();
        }

        foreach (KeyValuePair<string, int> pair in _baseItem.CraftProperties.Recipe)
        {
            // Returns 80% of each ingredient, rounded down but never below one: 5 gives 4, and 1
            // gives 1.
            ItemHolder holder = new ItemHolder(FactoryManager.ItemBasePool.GetItem(pair.Key), Mathf.Max(1, Mathf.FloorToInt(pair.Value * 0.8f)));

            // располагаем в нужной позиции
            GameManager.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(holder, transform.position);

            // и выводим сообщение об этом
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowLogText(holder.Item.Names[0] + " was destroyed");
        }

        ConstructionSquare.Destroy();
        // The callback is optional, so it is only invoked when something has been assigned.
        if (OnDestroyAction != null)
        {
            OnDestroyAction();
        }
        Destroy(gameObject);
    }
}
