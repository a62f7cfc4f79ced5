/*
 * An empty class with no members and no base type.
 */
using UnityEngine;

namespace UI.MainMenuControllers
{
    public class UiAchievementsPanel 
    {
        
    }
}
