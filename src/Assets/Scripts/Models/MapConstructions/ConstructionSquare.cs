/*
 * Describes one map square of a construction: its grid position, its height, a destroyed flag, and
 * a per-stage save record of which part fills each wall, ceiling and stairs slot. PrepareToSave
 * walks the foundation controller's stage controllers in order and builds one dictionary per
 * stage, starting from GetStageTemplate's empty-string defaults. Once Destroy has been called,
 * PrepareToSave returns false without building a list.
 */
using System;
using System.Collections.Generic;

public class ConstructionSquare
{
    /// <summary>
    /// These are the dictionary keys for the six part slots of a saved stage, shared by
    /// PrepareToSave and GetStageTemplate. They are mutable static fields, so reassigning one
    /// changes the key for every square.
    /// </summary>
    public static string Lwall = "L_Wall";
    public static string Rwall = "R_Wall";
    public static string Dwall = "D_Wall";
    public static string Uwall = "U_Wall";
    public static string Ceil = "Ceil";
    public static string Stairs = "Stairs";

    public int PosX { get; private set; }
    public int PosZ { get; private set; }
    public bool IsDestroyed { get; private set; }

    public float Height;

    // список за сохранения построек, заполняется при сохранении
    public List<Dictionary<string, string>> StagesList;

    public void SetPosition(int posX, int posZ)
    {
        PosX = posX;
        PosZ = posZ;
    }

    /// <summary>
    /// Returns false when the square is destroyed, leaving StagesList as it was. Otherwise it
    /// rebuilds the list and returns true.
    /// </summary>
    public bool PrepareToSave(ConstructionFoundationController FoundationController)
    {
        if (IsDestroyed)
        {
            return false;
        }

        // A new list is created on each call, so repeated saves replace the record rather than
        // appending to it. List order follows the order of StagesControllers.
        StagesList = new List<Dictionary<string, string>>();

        foreach (ConstructionStageController stageContr in FoundationController.StagesControllers)
        {
            // Starting from the template means every stage dictionary has all six keys, and empty
            // slots keep an empty string.
            Dictionary<string, string> stageDictionary = GetStageTemplate();

            if (stageContr.UWall != null)
            {
                // A filled slot stores the ConstructionItemId taken from the part's
                // ConstructionPartMarker component.
                stageDictionary[Uwall] = stageContr.UWall.GetComponent<Models.MapConstructions.ConstructionPartMarker>().ConstructionItemId;
            }
            if (stageContr.DWall != null)
            {
                stageDictionary[Dwall] = stageContr.DWall.GetComponent<Models.MapConstructions.ConstructionPartMarker>().ConstructionItemId;
            }
            if (stageContr.RWall != null)
            {
                stageDictionary[Rwall] = stageContr.RWall.GetComponent<Models.MapConstructions.ConstructionPartMarker>().ConstructionItemId;
            }
            if (stageContr.LWall != null)
            {
                stageDictionary[Lwall] = stageContr.LWall.GetComponent<Models.MapConstructions.ConstructionPartMarker>().ConstructionItemId;
            }
            if (stageContr.Ceiling != null)
            {
                stageDictionary[Ceil] = stageContr.Ceiling.GetComponent<Models.MapConstructions.ConstructionPartMarker>().ConstructionItemId;
            }
            if (stageContr.Stairs != null)
            {
                stageDictionary[Stairs] = stageContr.Stairs.GetComponent<Models.MapConstructions.ConstructionPartMarker>().ConstructionItemId;
            }
            StagesList.Add(stageDictionary);
        }

        return true;
    }

    /// <summary>
    /// Builds a new dictionary on each call, so a caller can modify the result without affecting
    /// others.
    /// </summary>
    public static Dictionary<string, string> GetStageTemplate()
    {
        Dictionary<string, string> stageDictionary = new Dictionary<string, string>();
        stageDictionary[Lwall] = String.Empty;
        stageDictionary[Rwall] = String.Empty;
        stageDictionary[Dwall] = String.Empty;
        stageDictionary[Uwall] = String.Empty;
        stageDictionary[Ceil] = String.Empty;
        stageDictionary[Stairs] = String.Empty;

        return stageDictionary;
    }
    
    /// <summary>
    /// Destroy only sets the flag. The position, height and any saved StagesList are left as they
    /// are.
    /// </summary>
    public void Destroy()
    {
        IsDestroyed = true;
    }
}
