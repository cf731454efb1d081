/*
 * Holds a single bool in a serializable wrapper for JsonUtility file storage.
 */
using System;

namespace DataStoredOnDevice
{
    [Serializable]
    public class DataBool
    {
        public bool Value;
    }
}
