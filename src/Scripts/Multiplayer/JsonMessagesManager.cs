using Controllers;
using UnityEngine;

namespace Multiplayer
{
    /// <summary>
    /// Recievs JSON messages from server
    /// </summary>
    public class JsonMessagesManager : MonoBehaviour
    {
        private GameManager _gameManager;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;

        }

        public void JsonMessageReceived(string receivedJson)
        {
           
        }
    }
}
