using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// For better readability we can use Factory manager everywhere we need instance of objects
    /// </summary>
    public class FactoryManager : MonoBehaviour
    {
        static ItemHolderFactory _itemHolderFactory;
        static ItemBaseFactory _itemBaseFactory;

        public static ItemHolderFactory ItemHolderFactory
        {
            get
            {
                if (_itemHolderFactory == null)
                {
                    _itemHolderFactory = new ItemHolderFactory();
                }
                return _itemHolderFactory;
            }
        }

        public static ItemBaseFactory ItemBaseFactory
        {
            get
            {
                if (_itemBaseFactory == null)
                {
                    _itemBaseFactory = new ItemBaseFactory();
                }
                return _itemBaseFactory;
            }
        }
    }
}   
