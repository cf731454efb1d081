/*
 * Holds a single string in a serializable wrapper for JsonUtility file storage.
 */
using System;

namespace DataStoredOnDevice
{
    [Serializable]
    public class DataString
    {
        public string Value;
    }
}
