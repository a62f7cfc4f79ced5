/*
 * Holds quest data for the game: GameQuestManager keeps a string-keyed table of Quest objects and
 * the current one. Each Quest carries a list of QuestCondition entries with their own completion
 * flags. Initialize only stores the GameManager reference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Controllers.GameTasks
{
    public class GameQuestManager : MonoBehaviour
    {
        private GameManager _gameManager;
        public Quest CurrentQuest;
        public Dictionary<string, Quest> Quests = new Dictionary<string, Quest>();
        
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }
    }

    public class Quest
    {
        public string LocalizedName;
        public string LocalizedDescription;
        public List<QuestCondition> Conditions;
        public bool Completed;
    }

    public class QuestCondition
    {
        public QuestConditionType QuestConditionType;
        public string LocalizedDescription;
        public string ItemId;
        public int Amount;
        public bool Completed;
    }
}
