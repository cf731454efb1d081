/*
 * Stores single bool, int, float and string values on the device, one JSON file per key under
 * Application.persistentDataPath named after the key plus ".dat". Each setter wraps the value in
 * its matching holder, serializes it with JsonUtility and overwrites the file; each getter builds
 * the same path and deserializes into the same holder type. A getter falls back to the caller's
 * default when the file is missing, or when reading or parsing throws, after reporting the error
 * to GameAnalytics. A setter reports the error and then rethrows it. Read a key with the getter
 * that matches the setter used to write it.
 */
using System;
using System.IO;
using UnityEngine;
using GameAnalyticsSDK;

namespace DataStoredOnDevice
{
    public class DataSerializeUtility
    {
        /// <summary>
        /// Example: fileName "sound" resolves to persistentDataPath + "/sound.dat". A missing file
        /// returns defaultValue without reporting anything, while a read or parse exception is
        /// reported and also yields defaultValue.
        /// </summary>
        public static bool GetDataBool(string fileName, bool defaultValue)
        {
            try
            {
                string filePath = Application.persistentDataPath + "/" + fileName + ".dat";
                if (File.Exists(filePath))
                {
                    // JsonUtility fills a new holder from the whole file text, which SetDataBool
                    // wrote as an object with a single Value field.
                    DataBool dataBool = JsonUtility.FromJson<DataBool>(File.ReadAllText(filePath));
                    return dataBool.Value;
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                // The message carries the key, so the failing file can be identified in analytics.
                // The exception stops here, and the caller only sees the default.
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                return defaultValue;
            }
        }

        public static void SetDataBool(string fileName, bool value)
        {
            try
            {
                DataBool dataBool = new DataBool();
                dataBool.Value = value;

                // WriteAllText replaces any existing file for this key, so the last write wins.
                // Nothing is merged with the previous content.
                File.WriteAllText(Application.persistentDataPath + "/" + fileName + ".dat", JsonUtility.ToJson(dataBool));
            }
            catch (Exception ex)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                // Unlike the getters, a failed write is passed on to the caller after it is
                // reported.
                throw ex;
            }
        }

        public static int GetDataInt(string fileName, int defaultValue)
        {
            try
            {
                string filePath = Application.persistentDataPath + "/" + fileName + ".dat";
                if (File.Exists(filePath))
                {
                    // This must be the same holder type that SetDataInt writes for this key.
                    DataInt dataInt = JsonUtility.FromJson<DataInt>(File.ReadAllText(filePath));

                    return dataInt.Value;
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                return defaultValue;
            }
        }

        public static void SetDataInt(string fileName, int value)
        {
            try
            {
                DataInt dataInt = new DataInt();
                dataInt.Value = value;

                File.WriteAllText(Application.persistentDataPath + "/" + fileName + ".dat", JsonUtility.ToJson(dataInt));
            }
            catch (Exception ex)
            {
                // Same reporting as in the getters, but the write failure then propagates to the
                // caller.
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                throw ex;
            }
        }

        public static float GetDataFloat(string fileName, float defaultValue)
        {
            try
            {
                string filePath = Application.persistentDataPath + "/" + fileName + ".dat";
                if (File.Exists(filePath))
                {
                    // This must be the same holder type that SetDataFloat writes for this key.
                    DataFloat dataFloat = JsonUtility.FromJson<DataFloat>(File.ReadAllText(filePath));

                    return dataFloat.Value;
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                return defaultValue;
            }
        }

        public static void SetDataFloat(string fileName, float value)
        {
            try
            {
                DataFloat dataFloat = new DataFloat();
                dataFloat.Value = value;

                File.WriteAllText(Application.persistentDataPath + "/" + fileName + ".dat", JsonUtility.ToJson(dataFloat));
            }
            catch (Exception ex)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the stored string as read. defaultValue is used only when the file is absent or
        /// reading throws.
        /// </summary>
        public static string GetDataString(string fileName, string defaultValue)
        {
            try
            {
                string filePath = Application.persistentDataPath + "/" + fileName + ".dat";
                if (File.Exists(filePath))
                {
                    DataString dataString = JsonUtility.FromJson<DataString>(File.ReadAllText(filePath));

                    return dataString.Value;
                }
                return defaultValue;
            }
            catch (Exception ex)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                return defaultValue;
            }
        }

        public static void SetDataString(string fileName, string value)
        {
            try
            {
                DataString dataString = new DataString();
                dataString.Value = value;

                // The string is embedded as the Value field of a JSON object, using the same path
                // formula as GetDataString.
                File.WriteAllText(Application.persistentDataPath + "/" + fileName + ".dat", JsonUtility.ToJson(dataString));
            }
            catch (Exception ex)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "fileName:" + fileName + "||" + ex.Message);
                throw ex;
            }
        }
    }
}
