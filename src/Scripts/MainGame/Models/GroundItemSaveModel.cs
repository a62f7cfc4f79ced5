using Assets.Scripts.Models;

namespace Assets.Scripts.Models
{
    public class GroundItemSaveModel
    {
        /* Used for storing position of builted construction or used dropped equipment (axe for example)*/
        public string ItemName;
        public float CurrentHp;
        public float PosX;
        public float PosY;
        public float PosZ;
        public float Pitch;
        public float Roll;
        public float Yaw;
        public InventoryBaseListSaveModel InventoryList; //If box is dropped
    }
}
