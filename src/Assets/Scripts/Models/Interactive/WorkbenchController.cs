/*
 * Marks a placed workbench as the player's nearby workbench. Every two seconds it checks whether
 * the level's player is within 3 metres, calls SetWorkbench or UnsetWorkbench on the player, and
 * unsets itself when destroyed. Both fresh placement and loading from a save go through
 * InitMainData, which caches the player and schedules the first check one second later.
 */
using Controllers.Characters.PlayerControllers;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Models.Interactive
{
    public class WorkbenchController : SimpleMoveableHitable, IBaseInteractive
    {
        private PlayerViewController _pvc;
        private float _updateTimer;
        
        protected override void OnInitialize(TemplateBase template)
        {
            base.OnInitialize(template);
            
            InitMainData();
        }

        protected override void SetBaseSaveModel(SaveModels.NewSaveSystem.BaseComponentsSaveModel saveModel)
        {
            base.SetBaseSaveModel(saveModel);
            
            InitMainData();
        }

        private void Update()
        {
            // No player cached means there is no one to measure against.
            if (!_isInitialized || _pvc == null)
            {
                return;
            }

            if (_updateTimer > 0)
            {
                _updateTimer -= Time.deltaTime;
            }
            else
            {
                // Comparing the squared distance with 9 (3 squared) avoids a square root.
                if ((_pvc.CachedTransform.position - CachedTransform.position).sqrMagnitude < 9f) // 3m
                {
                    _pvc.SetWorkbench(this);
                }
                else
                {
                    _pvc.UnsetWorkbench(this);
                }

                _updateTimer = 2;
            }
        }

        /// <summary>
        /// Opens the craft panel of the cached player; the pvc argument is not used.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            _pvc.PlayerUiController.GameScreenView.CraftPanel.Show();
            return true;
        }

        public bool IsUsing()
        {
            return true;
        }

        private void InitMainData()
        {
            _pvc = Controllers.GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _updateTimer = 1;
        }

        private void OnDestroy()
        {
            if (_pvc != null)
            {
                _pvc.UnsetWorkbench(this);
            }
        }
    }
}
