/*
 * Shows the in-game clock as "hours : minutes", polled every frame while the widget is initialized
 * and visible in the hierarchy. Refresh rewrites the label only when the hours or minutes differ
 * from the last values written.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers.World;

    public class UiGameTimeWidget : UiBaseWidget
    {
        public UILabel TimeLabel;

        private GameTimeController _gameTime;
        private int _hours;
        private int _minutes;

        #region Overrides

        protected override void OnInitialize()
        {
            _gameTime = GameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.GameTimeController;
        }

        private void Update()
        {
            if (Initialized && Root.activeInHierarchy)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Minutes below 10 get a leading "0", so 9 hours and 5 minutes reads "9 : 05"; hours are
        /// not padded. A null MonthName is treated as the game time not being ready yet.
        /// </summary>
        public void Refresh()
        {
            if (_gameTime != null && _gameTime.MonthName != null)
            {
                if (_minutes != _gameTime.Minutes || _hours != _gameTime.Hours)
                {
                    TimeLabel.text = string.Concat(_gameTime.Hours, " : ",
                        _gameTime.Minutes>=10?string.Empty:"0" ,_gameTime.Minutes);
                    _minutes = _gameTime.Minutes;
                    _hours = _gameTime.Hours;
                }
            }
        }

        #endregion
    }
}
