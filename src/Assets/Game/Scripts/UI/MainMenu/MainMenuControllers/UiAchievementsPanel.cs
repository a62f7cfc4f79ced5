using Assets.Scripts.Controllers.AcheivementsSystem;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class UiAchievementsPanel 
    {
        
    }
}
