// Stand-in for the WavySprite asset (a sprite drawn with a wave distortion): the settings the game
// sets are kept, nothing is drawn.
using UnityEngine;

public class WavySprite : MonoBehaviour
{
    public Color tint = Color.white;
    public float waveFrequency;
}
