/*
 * Applies one of nine colour palettes to a background sprite and six WavySprite layers found as
 * the first seven children of this object. The chosen palette id is saved in PlayerPrefs under
 * "FastArtID", so Start restores the last choice, defaulting to 1. GoToBGColor jumps to a given id
 * and GoToNextBGColor steps through ids 1 to 9 and wraps; both persist the id before repainting.
 */
using System.Collections.Generic;
using UnityEngine;

// Este Script solo es para el cambio manual de los colores de FastMode

public class FastColors : MonoBehaviour {

    /// <summary>
    /// Each palette list must hold at least seven colours: index 0 for the background and 1 to 6
    /// for the wavy layers, or ChangeColor throws when indexing.
    /// </summary>
    public List<Color> level1Colors;
    public List<Color> level2Colors;
    public List<Color> level3Colors;
    public List<Color> level4Colors;
    public List<Color> level5Colors;
    public List<Color> level6Colors;
    public List<Color> level7Colors;
    /// <summary>
    /// This list supplies palette 8 in ChangeColor.
    /// </summary>
    public List<Color> level18Colors;
    public List<Color> level9Colors;

    /// <summary>
    /// Child order matters: child 0 must carry a SpriteRenderer and children 1 to 6 a WavySprite.
    /// </summary>
    private SpriteRenderer layer0;
    private WavySprite layer1;
    private WavySprite layer2;
    private WavySprite layer3;
    private WavySprite layer4;
    private WavySprite layer5;
    private WavySprite layer6;

    int bgArtID = 1;
    /// <summary>
    /// Upper bound for the wrap in GoToNextBGColor; it must match the number of cases in
    /// ChangeColor.
    /// </summary>
    int totalLevels = 9;

    // Use this for initialization
    void Start () {
        // Children are fetched by index, so reordering them in the hierarchy swaps which layer
        // gets which colour.
        layer0 = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        layer1 = transform.GetChild(1).gameObject.GetComponent<WavySprite>();
        layer2 = transform.GetChild(2).gameObject.GetComponent<WavySprite>();
        layer3 = transform.GetChild(3).gameObject.GetComponent<WavySprite>();
        layer4 = transform.GetChild(4).gameObject.GetComponent<WavySprite>();
        layer5 = transform.GetChild(5).gameObject.GetComponent<WavySprite>();
        layer6 = transform.GetChild(6).gameObject.GetComponent<WavySprite>();
        // Reading the stored id here lets the background keep its palette between sessions.
        bgArtID = PlayerPrefs.GetInt("FastArtID", 1);
        ChangeColor(bgArtID);
    }

    // Update is called once per frame
    void Update () {
    }

    /// <summary>
    /// The level is stored without a range check; an id outside 1 to 9 is saved but ChangeColor
    /// leaves the colours as they are.
    /// </summary>
    public void GoToBGColor (int level) {
        bgArtID = level;
        PlayerPrefs.SetInt("FastArtID", bgArtID);
        ChangeColor(bgArtID);
    }

    /// <summary>
    /// Steps to the next palette, e.g. 9 becomes 10, which is over totalLevels, so it wraps to 1.
    /// </summary>
    public void GoToNextBGColor () {
        bgArtID++;
        // Any id above the limit wraps straight to 1, so a stored 15 moves to 1 rather than 16.
        if(bgArtID > totalLevels)
            bgArtID = 1;
        PlayerPrefs.SetInt("FastArtID", bgArtID);
        ChangeColor(bgArtID);
    }

    /// <summary>
    /// Each case copies the background colour to layer0.color and the other six to the layers'
    /// tint, in list order.
    /// </summary>
    private void ChangeColor (int level) {
        // An id with no matching case falls through without changing any colour.
        switch(level) {
            case 1:
                // Primero en layer0, background
                layer0.color = level1Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level1Colors[1];
                layer2.tint = level1Colors[2];
                layer3.tint = level1Colors[3];
                layer4.tint = level1Colors[4];
                layer5.tint = level1Colors[5];
                layer6.tint = level1Colors[6];
            break;
            case 2:
                // Primero en layer0, background
                layer0.color = level2Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level2Colors[1];
                layer2.tint = level2Colors[2];
                layer3.tint = level2Colors[3];
                layer4.tint = level2Colors[4];
                layer5.tint = level2Colors[5];
                layer6.tint = level2Colors[6];
            break;
            case 3:
                // Primero en layer0, background
                layer0.color = level3Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level3Colors[1];
                layer2.tint = level3Colors[2];
                layer3.tint = level3Colors[3];
                layer4.tint = level3Colors[4];
                layer5.tint = level3Colors[5];
                layer6.tint = level3Colors[6];
            break;
            case 4:
                // Primero en layer0, background
                layer0.color = level4Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level4Colors[1];
                layer2.tint = level4Colors[2];
                layer3.tint = level4Colors[3];
                layer4.tint = level4Colors[4];
                layer5.tint = level4Colors[5];
                layer6.tint = level4Colors[6];
            break;
            case 5:
                // Primero en layer0, background
                layer0.color = level5Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level5Colors[1];
                layer2.tint = level5Colors[2];
                layer3.tint = level5Colors[3];
                layer4.tint = level5Colors[4];
                layer5.tint = level5Colors[5];
                layer6.tint = level5Colors[6];
            break;
            case 6:
                // Primero en layer0, background
                layer0.color = level6Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level6Colors[1];
                layer2.tint = level6Colors[2];
                layer3.tint = level6Colors[3];
                layer4.tint = level6Colors[4];
                layer5.tint = level6Colors[5];
                layer6.tint = level6Colors[6];
            break;
            case 7:
                // Primero en layer0, background
                layer0.color = level7Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level7Colors[1];
                layer2.tint = level7Colors[2];
                layer3.tint = level7Colors[3];
                layer4.tint = level7Colors[4];
                layer5.tint = level7Colors[5];
                layer6.tint = level7Colors[6];
            break;
            // Palette 8 reads from level18Colors.
            case 8:
                // Primero en layer0, background
                layer0.color = level18Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level18Colors[1];
                layer2.tint = level18Colors[2];
                layer3.tint = level18Colors[3];
                layer4.tint = level18Colors[4];
                layer5.tint = level18Colors[5];
                layer6.tint = level18Colors[6];
            break;
            // Last palette; GoToNextBGColor wraps from here back to case 1.
            case 9:
                // Primero en layer0, background
                layer0.color = level9Colors[0];
                // Enseguida los de los ondulados
                layer1.tint = level9Colors[1];
                layer2.tint = level9Colors[2];
                layer3.tint = level9Colors[3];
                layer4.tint = level9Colors[4];
                layer5.tint = level9Colors[5];
                layer6.tint = level9Colors[6];
            break;
        }
    }
}
