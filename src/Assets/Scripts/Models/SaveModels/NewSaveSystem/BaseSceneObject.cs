/*
 * Base for scene components that pass save models to and from the save system; the defaults return
 * null or ignore their input, so a subclass overrides the single-model pair, the list pair, or
 * both.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models.SaveModels.NewSaveSystem {
    public abstract class BaseSceneObject : MonoBehaviour {
        protected BaseSceneObject() {
        }

        public virtual BaseSceneSaveModel GetModel() {
            return null;
        }

        public virtual List<BaseSceneSaveModel> GetModels() {
            return null;
        }


        public virtual void SetModel(BaseSceneSaveModel saveModels) {
        }

        public virtual void SetModels(List<BaseSceneSaveModel> saveModel) {
        }
    }
}
