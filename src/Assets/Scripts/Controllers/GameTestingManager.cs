/*
 * Reads the optional TestConfiguration reference as JSON and, when its enable_test_configuration
 * flag is true, loads the items_to_add map into ItemsToAdd. Initialize stores the GameManager and
 * loads the config at once, so ReferencesManager must already hold its references.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.WorkWithFiles;
using System.Collections.Generic;

public class GameTestingManager
{
    private GameManager _gameManager;
    public bool Enabled { get; private set; }
    public Dictionary<string, int> ItemsToAdd { get; private set; }

    public void Initialize(GameManager gameManager)
    {
        _gameManager = gameManager;
        LoadConfig();
    }

    /// <summary>
    /// Without the key, Enabled stays false and ItemsToAdd stays null; with the flag false,
    /// ItemsToAdd also stays null.
    /// </summary>
    private void LoadConfig()
    {
        if (_gameManager.ReferencesManager.References.ContainsKey("TestConfiguration"))
        {
            var configJson = _gameManager.ReferencesManager.References["TestConfiguration"];
            var DataObject = new JSONObject(configJson, -2, false, false);
            Enabled = DataObject.GetField("enable_test_configuration").b;
            if (Enabled)
            {
                ItemsToAdd =
                    MyJsonHelper.ConvertToDictStringInt(DataObject["items_to_add"]);
            }
        }
    }
}
