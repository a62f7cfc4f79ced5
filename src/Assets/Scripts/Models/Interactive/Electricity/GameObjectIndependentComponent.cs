/*
 * Base for per-object parts that GameObjectMainComponent initializes, saves and restores. Every
 * default does nothing, and returning null from GetModel means there is nothing to save.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Electricity
{
    public class GameObjectIndependentComponent : MonoBehaviour
    {
        public virtual void Initialize(TemplateBase template)
        {
        }

        public virtual ComponentOfSaveModel GetModel()
        {
            return null;
        }

        public virtual void SetModel(BaseComponentsSaveModel saveModel)
        {
        }
    }
}
