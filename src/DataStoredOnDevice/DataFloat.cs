/*
 * Holds a single float in a serializable wrapper for JsonUtility file storage.
 */
using System;

namespace DataStoredOnDevice
{
    [Serializable]
    public class DataFloat
    {
        public float Value;
    }
}
