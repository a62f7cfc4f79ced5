namespace Controllers.GameTasks
{
    /// <summary>
    /// The kind of a quest condition (QuestCondition.QuestConditionType). No kind is named by the game's code yet.
    /// </summary>
    public enum QuestConditionType
    {
    }
}
