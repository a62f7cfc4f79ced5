/*
 * Provides shared, lazily created instances of the item, template and message factories through
 * static properties. Each getter builds its object on first access and returns the same one
 * afterwards. The fields are static, so the instances are shared by all FactoryManager components
 * and outlive any one of them. Two of the pools also need an Init call, which the getter makes
 * right after construction.
 */
using Models;
using Models.Items;
using Multiplayer.JsonMessages;
using UnityEngine;

namespace Models
{
    /// <summary>
    /// For better readability we can use Factory manager everywhere we need instance of objects
    /// </summary>
    public class FactoryManager : MonoBehaviour
    {
        /// <summary>
        /// Each field is null until its matching property is first read.
        /// </summary>
        static ItemHolderFactory _itemHolderFactory;
        static ItemBasePool _itemBasePool;
        static ResourceProducerTemplatesPool _resourceProducerTemplatesPool;
        static BasicLifeFormTemplatesPool _basicLifeFormTemplatesPool;
        static AnimalTemplatesPool _animalTemplatesPool;
        static JsonMessageFactory _jsonMessageFactory;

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

        public static ItemBasePool ItemBasePool
        {
            get
            {
                if (_itemBasePool == null)
                {
                    _itemBasePool = new ItemBasePool();
                }
                return _itemBasePool;
            }
        }

        public static ResourceProducerTemplatesPool ResourceProducerTemplatesPool
        {
            get
            {
                if (_resourceProducerTemplatesPool == null)
                {
                    _resourceProducerTemplatesPool = new ResourceProducerTemplatesPool();
                    // Init runs only once, when the pool is first created; later reads return the
                    // same initialised pool.
                    _resourceProducerTemplatesPool.Init();
                }
                return _resourceProducerTemplatesPool;
            }
        }

        public static BasicLifeFormTemplatesPool BasicLifeFormTemplatesPool
        {
            get
            {
                if (_basicLifeFormTemplatesPool == null)
                {
                    _basicLifeFormTemplatesPool = new BasicLifeFormTemplatesPool();
                }
                return _basicLifeFormTemplatesPool;
            }
        }

        public static AnimalTemplatesPool AnimalTemplatesPool
        {
            get
            {
                if (_animalTemplatesPool == null)
                {
                    _animalTemplatesPool = new AnimalTemplatesPool();
                    // As with the producer pool, Init runs only on first creation.
                    _animalTemplatesPool.Init();
                }
                return _animalTemplatesPool;
            }
        }

        public static JsonMessageFactory JsonMessageFactory
        {
            get
            {
                if (_jsonMessageFactory == null)
                {
                    _jsonMessageFactory = new JsonMessageFactory();
                }
                return _jsonMessageFactory;
            }
        }
    }
}   
