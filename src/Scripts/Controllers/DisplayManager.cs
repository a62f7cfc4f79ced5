/*
 * Runs the game's UI: one current screen with the dialogs and panels opened on it, a loader and
 * other panels in a separate special root, tooltips, and old-style UIViews. Awake makes the
 * component a single instance, and Initialize must then run before anything else, since it finds
 * the UI root and camera and creates the special root. Opening a screen closes the previous one,
 * and that screen's lists track its dialogs and panels. While any view is registered as active,
 * player movement is locked. Camera-independent views also turn off the current main camera until
 * the last of them is removed.
 */
using Models;
using System.Collections.Generic;
using UI;
using UI.LoadingUi;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UI.UiHelpScripts.Tooltips;
using Controllers.ScriptedScenes;
using UnityEngine;

namespace Controllers
{
    public class DisplayManager : MonoBehaviour
    {
        /// <summary>
        /// InitializeMainMenu finds this in the scene and takes its first camera as the main
        /// camera.
        /// </summary>
        public BackgroundCameraSelector CameraSelector;
        public AtlasManager AtlasManager;

        /// <summary>
        /// Set by the first Awake; later copies destroy themselves and leave it unchanged.
        /// </summary>
        public static DisplayManager Instance { get; private set; }
        public UIRoot UIRoot { get; private set; }
        public UICamera InterfaceCamera { get; private set; }
        //Текущая основная камера, которая обычно показывает главный экран игры
        public Camera CurrentMainCamera { get; set; }
        
        /// <summary>
        /// Replaced on each ShowLoader and kept after HideLoader, so loader contents can still be
        /// set while the loader is hidden.
        /// </summary>
        private LoaderScreen _currentLoaderScreen;

        public LoaderScreen LoaderScreen
        {
            get { return _currentLoaderScreen; }
        }
        /// <summary>
        /// The single screen currently open; Update, dialogs, panels and tooltips all work through
        /// it.
        /// </summary>
        private UiBaseScreenView _openedScreenView;
        /// <summary>
        /// Parent for panels that must show without an open screen, such as the loader and
        /// full-screen text.
        /// </summary>
        private GameObject _specialPanelsRoot;

        //Активные элементы, что показываются сейчас на экране (панельки, окошки и т.д.). Они нужны для того, чтобы выключать активные контроллеры камеры, чтобы показ скринов с прокруткой во время показа окон ии не вызывало баги
        private List<UiBaseView> _activeViews = new List<UiBaseView>();
        /// <summary>
        /// The subset of active views that also need the main camera turned off; each entry is also
        /// in the general active list.
        /// </summary>
        private List<UiBaseView> _activeCameraIndependentViews = new List<UiBaseView>();

        private void Awake()
        {
            if (Instance != null)
            {
                Debug.LogError("Attempt of creating second Display Manager");
                // The duplicate removes its whole GameObject and returns before setting Instance,
                // so the first manager stays in charge.
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void Initialize()
        {
            AtlasManager = new AtlasManager();

            // Takes the first UIRoot in the scene, so at least one must exist by now.
            UIRoot = UIRoot.list[0];
            _specialPanelsRoot = AssetResourcesManager.CreateEmptyGameObject("SpecialPanelsRoot", UIRoot.transform);
            // The special root is put on the UI layer so that it is drawn with the rest of the
            // interface.
            _specialPanelsRoot.layer = LayerMask.NameToLayer("UI");

            InterfaceCamera = UIRoot.gameObject.GetComponentInChildren<UICamera>();

            // The reference height is set before any screen is created.
            InitDefaults(); 

            //Отображаем экран паузы с круглосуточной загрузкой, чтобы не заходили сообщения об ошибках на фоне начального экрана

            ShowScreenView("MainLoadingPauseScreenView");
            // The loader goes into the special root, so it shows on top of the loading screen; it
            // starts empty with a status key.
            ShowLoader();
            SetLoaderContents(0, "ui-tap_to_pause_loading");
        }

        public void ShowLoader()
        {
            // Clearing the active lists here neither re-enables the main camera nor unlocks
            // movement; those change only on the next add or remove.
            ResetAllActiveViews();
            if (_currentLoaderScreen != null)
            {
                // Only one loader is kept, so the previous one is closed before a new one is made.
                _currentLoaderScreen.Close();
            }

            // The cast returns null if the prefab lacks a LoaderScreen, and the other loader
            // methods then do nothing.
            _currentLoaderScreen = ShowPanelView("Loader", showInSpecialRoot: true) as LoaderScreen;
        }

        public void HideLoader()
        {
            if (_currentLoaderScreen != null)
            {
                // Hides the loader but keeps the reference, and the next ShowLoader closes it.
                _currentLoaderScreen.HideScreen();
            }
        }

        public void SetLoaderContents(float fillAmount, string loadingStatusText)
        {
            if (_currentLoaderScreen != null)
            {
                _currentLoaderScreen.SetProgressBarFillAmount(fillAmount, loadingStatusText);
            }
        }

        public void ShowFullScreenText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            var screenController = ShowPanelView("FullScreenText", showInSpecialRoot: true) as FullScreenTextController;
            // The FullScreenText prefab must carry a FullScreenTextController, because the cast
            // result is used without a check. Since it sits in the special root, it needs no open
            // screen.
            screenController.ShowText(text, fadeInTime, showTime, fadeOutTime);
        }
        
        public void InitializeMainMenu()
        {
            CameraSelector = FindObjectOfType<BackgroundCameraSelector>();
            // The selector must be in the scene and have at least one camera.
            CurrentMainCamera = CameraSelector.Cameras[0].GetComponent<Camera>();
            ShowScreenView("MainMenuScreen");
        }

        public void InitializeGameMenu()
        {
            ShowScreenView("GamePlayScreen");
        }

        private void InitDefaults()
        {
            // Wider screens keep a reference height of 1080; on narrower ones the height is set so
            // the virtual width stays 1920. For example, 1920x1080 gives 1.78, which is above
            // 1.77, so the height is 1080. 1024x768 gives 1.33, and ceil(1920 / 1.33) is 1440.
            // 1280x1024 gives 1.25 and a height of 1536.
            var ratio = (float)Screen.width / Screen.height;
            if(ratio > 1.77)
            {
               UIRoot.list[0].manualHeight = 1080;
            }
            else
            {
                int desiredH = Mathf.CeilToInt(1920f / ratio);
                UIRoot.list[0].manualHeight  = desiredH;
            }
        }

        public void EnableMainCamera()
        {
            if (CurrentMainCamera != null)
            {
                CurrentMainCamera.enabled = true;
            }
        }

        public void DisableMainCamera()
        {
            if (CurrentMainCamera != null)
            {
                CurrentMainCamera.enabled = false;
            }
        }

        private void Update()
        {
            if (_openedScreenView != null)
            {
                // Only the current screen gets per-frame updates; dialogs and panels get none from
                // here.
                _openedScreenView.OnUpdate(Time.deltaTime);
            }
        }

        //Добавляем и убираем из списка текущие активные вью
        public void AddActiveCameraIndependentView(UiBaseView view)
        {
            // The view also goes into the general list, so it locks player movement as well.
            AddActiveView(view);
            if (!_activeCameraIndependentViews.Contains(view))
            {
                _activeCameraIndependentViews.Add(view);                
            }

            // The view was just added, so the count is at least one and the main camera is always
            // turned off here.
            if (_activeCameraIndependentViews.Count > 0)
            {
                DisableMainCamera();
            }
        }

        public void RemoveActiveCameraIndependentView(UiBaseView view)
        {
            RemoveActiveView(view);
            if (_activeCameraIndependentViews.Contains(view))
            {
                _activeCameraIndependentViews.Remove(view);
            }

            // The camera comes back only after the last camera-independent view is removed.
            if (_activeCameraIndependentViews.Count == 0)
            {
                EnableMainCamera();
            }
        }

        public void AddActiveView(UiBaseView view)
        {
            // Duplicates are ignored, so a view added twice is removed by a single call.
            if (!_activeViews.Contains(view))
            {
                _activeViews.Add(view);
            }

            // Movement stays locked while any active view remains.
            SetPlayerMoveLock(_activeViews.Count > 0);
        }

        public void RemoveActiveView(UiBaseView view)
        {
            if (_activeViews.Contains(view))
            {
                _activeViews.Remove(view);
            }

            SetPlayerMoveLock(_activeViews.Count > 0);
        }

        public void ResetAllActiveViews()
        {
            // The lists are emptied without touching the camera or the movement lock.
            _activeViews.Clear();
            _activeCameraIndependentViews.Clear();
        }

        public UiBaseScreenView ShowScreenView(string viewPrefabName, Dictionary<string, object> showParams = null)
        {
            if (_openedScreenView != null)
            {
                // Only one screen is open at a time, so the old one is closed before the new
                // prefab is added.
                _openedScreenView.Close();
            }

            var screenView = AssetResourcesManager.AddChildFromReference(UIRoot.list[0].gameObject, viewPrefabName);
            var screenController = screenView.GetComponent<UiBaseScreenView>();
            
            // The screen is stored as current before Initialize, so code reached from Initialize
            // already sees the new screen.
            _openedScreenView = screenController;
            screenController.Initialize(showParams);

            return screenController;
        }

        public UiBaseScreenView GetCurrentScreenView()
        {
            return _openedScreenView;
        }

        public void ShowCurrentScreenView()
        {
            if (_openedScreenView != null)
            {
                _openedScreenView.Show();
            }
            else
            {
                Debug.LogWarning("No current ScreenView to show!");
            }
        }

        public void HideCurrentScreenView()
        {
            if (_openedScreenView != null)
            {
                _openedScreenView.Hide();
            }
            else
            {
                Debug.LogWarning("No current ScreenView to hide!");
            }
        }

        public void SetScreenViewMode(string screenViewMode)
        {
            if (_openedScreenView != null)
            {
                _openedScreenView.SetScreenMode(screenViewMode);
            }
            else
            {
                Debug.LogWarning("No current ScreenView to change mode!");
            }
        }

        public UiBaseDialogView ShowDialogView(string viewPrefabName, Dictionary<string, object> showParams = null)
        {
            // Dialogs need an open screen; without one, nothing is created and null is returned.
            if (_openedScreenView != null)
            {
                var dialogView = AssetResourcesManager.AddChildFromReference(_openedScreenView.DialogsRoot, viewPrefabName);
                var dialogController = dialogView.GetComponent<UiBaseDialogView>();

                dialogController.Initialize(showParams);
                _openedScreenView.OpenedDialogViews.Add(dialogController);

                // The close handler takes the dialog off the current screen's list when it closes.
                dialogController.OnCloseAction += OnDialogClosed;

                return dialogController;
            }

            return null;
        }

        private void OnDialogClosed(UiBaseView dialogView)
        {
            // Looks in whichever screen is current when the dialog closes; a dialog whose screen
            // has since been replaced is not found, and only a warning is logged.
            if (_openedScreenView.OpenedDialogViews.Contains(dialogView))
            {
                _openedScreenView.OpenedDialogViews.Remove(dialogView);
            }
            else
            {
                Debug.LogWarning("Dialog window closed and missing in current ScreenView");
            }
        }

        public UiBasePanelView ShowPanelView(string viewPrefabName, Dictionary<string, object> showParams = null, bool showInSpecialRoot = false)
        {
            // Panels go under the current screen's panel root, or under the special root when
            // asked, which works with no screen open.
            if (_openedScreenView != null || showInSpecialRoot)
            {
                GameObject panelsRoot = null;
                if (showInSpecialRoot)
                {
                    panelsRoot = _specialPanelsRoot;
                }
                else
                {
                    panelsRoot = _openedScreenView.PanelsRoot;
                }

                var panelView = AssetResourcesManager.AddChildFromReference(panelsRoot, viewPrefabName);
                var panelController = panelView.GetComponent<UiBasePanelView>();

                panelController.Initialize(showParams);
                // A panel in the special root is still listed on the current screen when one is
                // open.
                if (_openedScreenView != null)
                {
                    _openedScreenView.OpenedPanelViews.Add(panelController);
                }

                return panelController;
            }

            return null;
        }


        /// <summary>
        ///  Показывает тултип. Важное замечание - UiBaseScreenView._uiTooltipTypesAndPrefabsDict отвечает за то, какой видом тулзипа обернется моделька, отправленная в этом методе. 
        ///  При добавлении новой модельки и добавления в _uiTooltipTypesAndPrefabsDict, обязательно нужно перезапустить скрипт расстановки префабов на интрофицированных объектах: команда CalvoraAssetsPacker.InitializeWindow()
        /// </summary>
        public UIbaseTooltip ShowTooltip(UiTooltipType tooltipType, Dictionary<string, object> showParams = null) 
        {
            if (_openedScreenView != null)
            {
                if (showParams != null && showParams.ContainsKey("TooltipModel"))
                {
                    // The model is taken out of the parameters and passed along with the whole
                    // dictionary; the screen picks the tooltip prefab.
                    return _openedScreenView.ShowTooltip(tooltipType, showParams["TooltipModel"], showParams);
                }
                else
                {
                    Debug.LogError("[DisplayManager.ShowTooltip] can't find parameter \"TooltipModel\"");
                    return null;
                }
            }
            else
            {
                Debug.LogError("[DisplayManager.ShowTooltip] No opened screenView");
                return null;
            }
        }

        /// <summary>
        /// Puts an old-style UIView from its prefab under the UI root; the caller initializes it (Init) and shows or hides it.
        /// </summary>
        public UIView ShowView(GameObject viewPrefab)
        {
            var view = NGUITools.AddChild(UIRoot.list[0].gameObject, viewPrefab);
            return view.GetComponent<UIView>();
        }

        /// <summary>
        /// Whether an old-style UIView may show now: a view that takes a side of the screen alone (left, centre or right)
        /// shows only while no other showing view takes that side.
        /// </summary>
        public bool CanShow(UIView view)
        {
            // GetComponentsInChildren without the inactive flag finds only views on active
            // objects, and those still count only while IsShowing is true.
            foreach (var shownView in UIRoot.GetComponentsInChildren<UIView>())
            {
                // The view being checked never blocks itself.
                if (shownView == view || !shownView.IsShowing)
                {
                    continue;
                }

                if ((view.LeftSideSingle && shownView.LeftSideSingle) ||
                    (view.CenterSideSingle && shownView.CenterSideSingle) ||
                    (view.RightSideSingle && shownView.RightSideSingle))
                {
                    return false;
                }
            }

            return true;
        }

        private void SetPlayerMoveLock(bool locked)
        {
            // Movement is locked or unlocked only when the level has a player; otherwise nothing
            // happens.
            if (GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player != null)
            {
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.LockMovement(locked);
            }
        }  
    }
}
