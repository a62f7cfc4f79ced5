// The start: does the engine's part and no more. It creates the "Core" scene's root objects in code (the NGUI
// UIRoot with its UICamera, the ads player that the shop finds in the scene, and the GameManager game object) and runs
// frames of the engine stand-in.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    public static class CoreScene
    {
        public const string GameManagerTypeName = "Controllers.GameManager";

        public static Type GameType(string fullName)
        {
            return Assembly.Load("Game").GetType(fullName);
        }

        // The Core scene's root objects (UI Root, RewardedVideoPlayer, GameManager); returns the GameManager game object, or null while the game manager is not in the build.
        public static GameObject Create()
        {
            // The Core scene's objects stay when the game loads its other scenes (the game's DontDestroyObject on them).
            var dontDestroyType = GameType("Controllers.DontDestroyObject");

            var uiRoot = new GameObject("UI Root");
            uiRoot.layer = LayerMask.NameToLayer("UI");
            uiRoot.AddComponent<UIRoot>();
            uiRoot.AddComponent(dontDestroyType);
            var camera = new GameObject("Camera");
            camera.layer = uiRoot.layer;
            camera.transform.SetParent(uiRoot.transform, false);
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();

            var adPlayerType = GameType("Controllers.MainManagers.RewardedVideoPlayer");
            if (adPlayerType != null)
            {
                var adPlayer = new GameObject("RewardedVideoPlayer");
                adPlayer.AddComponent(adPlayerType);
                adPlayer.AddComponent(dontDestroyType);
            }

            // The global map view of the Core scene, found by the global world controller before any level loads.
            var mapViewPrefab = Resources.Load<GameObject>("Prefabs/Scenes/GlobalMapView");
            if (mapViewPrefab != null)
            {
                var mapView = UnityEngine.Object.Instantiate(mapViewPrefab);
                mapView.AddComponent(dontDestroyType);
            }

            var gameManagerType = GameType(GameManagerTypeName);
            if (gameManagerType == null)
            {
                return null;
            }

            var gameManager = new GameObject("GameManager");
            gameManager.AddComponent(dontDestroyType);
            gameManager.AddComponent(gameManagerType);
            return gameManager;
        }

        // The name of the screen view that the game's DisplayManager has opened, or null.
        public static string OpenedScreenView()
        {
            var displayManagerType = GameType("Controllers.DisplayManager");
            if (displayManagerType == null)
            {
                return null;
            }

            var instance = displayManagerType.GetProperty("Instance").GetValue(null);
            var view = instance == null ? null : displayManagerType.GetMethod("GetCurrentScreenView").Invoke(instance, null) as UnityEngine.Object;
            return view == null ? null : view.GetType().Name;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int maxFrames = args.Length > 1 && args[0] == "--frames" ? int.Parse(args[1]) : 300;

            Console.WriteLine("[host] creating the Core scene: UI Root with UICamera, GameManager");
            var gameManager = CoreScene.Create();
            if (gameManager == null)
            {
                Console.WriteLine("[host] " + CoreScene.GameManagerTypeName + " is not in the build yet (see README): nothing to start");
                return 0;
            }

            for (int frame = 1; frame <= maxFrames; frame++)
            {
                Engine.RunFrame();
                if (CoreScene.OpenedScreenView() == "UiMainMenuScreenView")
                {
                    Console.WriteLine("[host] main menu reached after " + frame + " frames");
                    return 0;
                }
            }

            Console.WriteLine("[host] the main menu was not reached in " + maxFrames + " frames; opened screen: " + (CoreScene.OpenedScreenView() ?? "none"));
            return 1;
        }
    }
}
