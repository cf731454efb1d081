/*
 * When the device's game data is flagged right-to-left, loads an alternate font from Resources and
 * enlarges the attached Text by ten.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeRtlFont : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Text text = GetComponent<Text>();
        if (DataStoredOnDevice.GameData.IsRTL)
        {
            text.font = (Font)Resources.Load("0 Compset");
            text.fontSize += 10;
        }
		
	}
}
