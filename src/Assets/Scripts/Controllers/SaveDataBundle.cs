/*
 * Wraps one save string so BinaryFormatter can turn it into bytes and back. Reading uses a binder
 * that accepts only the SaveDataBundle type name. Any other type throws SerializationException,
 * which is caught and logged like any other read error, and null is returned. Null or empty input
 * also returns null.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Controllers
{
    [Serializable]
    public class SaveDataBundle
    {
        public string SaveString;

        public SaveDataBundle(string saveString)
        {
            SaveString = saveString;
        }

        /// <summary>
        /// Convert a byte array to an Object of known type
        /// </summary>
        /// <param name="array">Input Byte Array</param>
        /// <returns></returns>
        public static SaveDataBundle FromByteArray(byte[] array)
        {
            if (array == null || array.Length == 0)
            {
                Debug.LogWarning("Serialization of zero sized array!");
                return null;
            }
            using (var memStream = new MemoryStream(array))
            {
                try
                {
                    var binForm = new BinaryFormatter { Binder = new SaveDataBundleBinder() };

                    // If the binder rejects a type, the exception reaches the catch below, and the
                    // method returns null instead of throwing.
                    var value = (SaveDataBundle)binForm.Deserialize(memStream);

                    return value;
                }
                catch (Exception e)
                {
                    Debug.LogError("Error when reading stream: " + e.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Convert Object type to a Byte Array
        /// </summary>
        /// <param name="bundle"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(SaveDataBundle bundle)
        {
            var binFormatter = new BinaryFormatter();

            using (var mStream = new MemoryStream())
            {
                // Writing uses no custom binder, so the stream records the SaveDataBundle type
                // name that the reader's binder checks.
                binFormatter.Serialize(mStream, bundle);

                return mStream.ToArray();
            }
        }

        /// <summary>
        /// Allows only SaveDataBundle to be read from the stream
        /// </summary>
        private sealed class SaveDataBundleBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is compared and the assembly name is ignored. Streams
                // written under a different assembly name still bind.
                if (typeName == typeof(SaveDataBundle).FullName)
                    return typeof(SaveDataBundle);

                throw new SerializationException("Unexpected type in save data: " + typeName);
            }
        }
    }
}
