using Models.SaveModels;
using Network;
using Tools;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Save
{
    // Writes the game world's save model into the user's save data (encrypted and compressed, as SaveLoadManager reads it)
    // and keeps the user locally, so the save stays in Application.persistentDataPath
    public class SaveDataJob : MonoBehaviour
    {
        private NetworkApi _networkApi;

        public void Initialize(NetworkApi networkApi)
        {
            _networkApi = networkApi;
        }

        public void StartJob(SaveModel saveModel)
        {
            string json = saveModel.GetSerializedJson().ToString();
            string encryptedData = AES.Encrypt(json, "");
            _networkApi.User.SaveData = StringCompression.Compress(encryptedData);
            _networkApi.LocalUserData = _networkApi.User.GetSerializedJson().ToString();
            _networkApi.HasUpdate = true;
        }
    }
}
