using Controllers.Characters.LifeForm;
using Tools.FiniteStateMachine;
using UnityEngine;

namespace Controllers.Characters.Behaviours
{
    /// <summary>
    /// State machine of a life form; its states (BaseStateOfLifeForm) reach the life form through GetLifeform.
    /// </summary>
    public class BasicLifeFormBehavior : FiniteStateMachine
    {
        public BasicLifeFormBehavior(MonoBehaviour lifeform) : base(lifeform)
        {
        }

        public BasicLifeForm GetLifeform()
        {
            return MainObject as BasicLifeForm;
        }
    }
}
