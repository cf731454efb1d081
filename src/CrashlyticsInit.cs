/*
 * Checks at scene start that Firebase's dependencies are available, repairing them if needed; on
 * success it reads the default app instance, otherwise it logs the returned status as an error.
 */
using System;
using UnityEngine;
using Firebase;

public class CrashlyticsInit : MonoBehaviour
{
    private void Start()
    {
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                var app = Firebase.FirebaseApp.DefaultInstance;
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.

            }
        });

    }
}
