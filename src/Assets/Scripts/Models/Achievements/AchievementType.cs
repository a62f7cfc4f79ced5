namespace Models
{
    // Achievements unlocked at once by a game event (not by progress): the name is the template's "type".
    public enum AchievementType
    {
        Richman
    }
}
