/*
 * Save data holding only an item name string.
 */
namespace Assets.Scripts.Models
{
    public class ItemBaseSaveModel
    {
        public string ItemName;
    }

}
