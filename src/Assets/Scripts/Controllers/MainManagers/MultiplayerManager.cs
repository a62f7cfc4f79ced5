/*
 * Creates a child GameObject named MultiplayerScripts under this manager, attaches a
 * MainMultiplayerController to it and initializes it with the GameManager. The controller is
 * exposed read-only through the property.
 */
using Controllers.Multiplayer;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class MultiplayerManager : MonoBehaviour
    {
        private GameManager _gameManager;

        public MainMultiplayerController MainMultiplayerController { get; private set; }
        
        private GameObject _mpScriptsGo;
        
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            
            _mpScriptsGo = new GameObject("MultiplayerScripts");
            // Parenting makes the child get destroyed along with this manager.
            _mpScriptsGo.transform.parent = transform;
            
            MainMultiplayerController = _mpScriptsGo.AddComponent<MainMultiplayerController>();
            MainMultiplayerController.Init(_gameManager);
        }
    }
}
