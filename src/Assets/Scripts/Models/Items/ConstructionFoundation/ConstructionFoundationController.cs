using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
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
    private ConstructionItem _baseItem;

    public GameManager GameManager { get; private set; }
    public Action OnDestroyAction;

    public void Init(ConstructionSquare constSquare, GameManager gameManager, ConstructionItem baseItem)
    {
        GameManager = gameManager;
        _baseItem = baseItem;
        StagesControllers = new List<ConstructionStageController>();

        ConstructionSquare = constSquare;
        CurrentMaxStage = -1;
        AddStage();
        SetCurrentStage(0);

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
        pos.y += CurrentMaxStage * 4;
        go.transform.localPosition = pos;

        ConstructionStageController constrStageCont = go.GetComponent<ConstructionStageController>();
        constrStageCont.Init(ConstructionSquare, CurrentMaxStage, this);
        StagesControllers.Add(constrStageCont);

    }

    public void Hit(ItemHolder item)
    {
        if (item.Item.Name == "Crowbar")
        {
            StrengthPoints = 0;
            SelfDestroy();
            return;
        }

        StrengthPoints -= item.Item.DamagePoints;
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

        foreach (KeyValuePair<ItemBase, int> pair in _baseItem.Recipe)
        {
            ItemHolder holder = new ItemHolder(pair.Key, Mathf.FloorToInt(pair.Value * 0.8f));
            GameObject go = null;

            if (!String.IsNullOrEmpty(holder.Item.Prefab))
            {
                go = GameManager.ResourcesManager.Instantiate(holder.Item.Prefab);
            }
            if (go == null)
            {
                go = GameManager.ResourcesManager.Instantiate(holder.Item.DefaultPrefab);
                go.GetComponent<WorldItem>().ItemType = holder.Item.Name;
            }
            go.GetComponent<WorldItem>().Amount = holder.Amount;
            go.GetComponent<WorldItem>().LocalizationName = holder.Item.LocalizedName;

            // располагаем в нужной позиции
            go.transform.position = transform.position;

            // и выводим сообщение об этом
            GameManager.Player.MainHud.InfoLog.ShowText(holder.Item.Name + " was destroyed");
        }

        ConstructionSquare.Destroy();
        if (OnDestroyAction != null)
        {
            OnDestroyAction();
        }
        Destroy(gameObject);
    }
}
