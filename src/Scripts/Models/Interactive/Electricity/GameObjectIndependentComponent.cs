/*
 * Base MonoBehaviour whose virtual hooks do nothing by default. Subclasses override Initialize for
 * new objects, GetModel and SetModel for saving and loading, and OnManualDestroy for teardown.
 */
using Models.SaveModels.NewSaveSystem;
using UnityEngine;

namespace Models.Interactive.Electricity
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

        public virtual void SetModel(Models.SaveModels.NewSaveSystem.BaseComponentsSaveModel saveModel)
        {
            
        }

        public virtual void OnManualDestroy()
        {
            
        }
    }
}
