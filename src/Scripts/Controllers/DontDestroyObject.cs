using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Макет, после загрузки статично висит в сцене. После ининциализации загрузчика, управление их попадает ему и он уничтожает данные объекты.
    /// </summary>
    public class DontDestroyObject : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(transform.gameObject);
        }
    }
}
