/*
 * Holds a single int in a serializable wrapper for JsonUtility file storage.
 */
using System;

namespace DataStoredOnDevice
{
    [Serializable]
    public class DataInt
    {
        public int Value;
    }
}
