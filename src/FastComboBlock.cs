/*
 * Spins the combo block sprite about Z at a speed set by the current combo type. ChangeCombo swaps
 * the sprite and starts a linear three-second blend from the current spin speed to the new target,
 * which Update applies each frame.
 */
using UnityEngine;
using Controller;

public class FastComboBlock : MonoBehaviour {

    public Sprite blockNormal;
    public Sprite blockCombo1;
    public Sprite blockCombo2;

    SpriteRenderer blockRenderer;

    /// <summary>
    /// Degrees rotated per frame, so the visible spin speed depends on frame rate.
    /// </summary>
    float rotationIndex;

    float rotationInitial;
    float rotationGoal;
    bool goToNewRotation;
    float goToNewRotationTime;
    float goToNewRotationMaxTime = 3;

    void Awake () {
        blockRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update () {
        // Rotation is added every frame, even when no blend is running.
        transform.Rotate(new Vector3(0,0,1) * rotationIndex);
        if(goToNewRotation) {
            goToNewRotationTime += Time.deltaTime;
            // Clamping the time makes the last blend step land exactly on rotationGoal before the
            // blend stops.
            if(goToNewRotationTime >= goToNewRotationMaxTime) {
                goToNewRotationTime = goToNewRotationMaxTime;
                goToNewRotation = false;
            }
            // From 0 toward Combo2's 2, at 1.5 s the speed is 0 + 2*1.5/3 = 1 degree per frame.
            rotationIndex = rotationInitial + (rotationGoal - rotationInitial) * goToNewRotationTime/goToNewRotationMaxTime;
        }
    }

    public void ChangeCombo (ScoreManager.ComboType comboType) {
        switch(comboType) {
            case ScoreManager.ComboType.NoCombo:
                blockRenderer.sprite = blockNormal;
                // Starting from the current speed, not the old goal, avoids a jump when the combo
                // changes mid-blend.
                rotationInitial = rotationIndex;
                rotationGoal = 0;
                goToNewRotationTime = 0;
                goToNewRotation = true;
            break;
            case ScoreManager.ComboType.Combo1:
                blockRenderer.sprite = blockCombo1;
                rotationInitial = rotationIndex;
                rotationGoal = 0.5f;
                goToNewRotationTime = 0;
                goToNewRotation = true;
            break;
            case ScoreManager.ComboType.Combo2:
                blockRenderer.sprite = blockCombo2;
                rotationInitial = rotationIndex;
                rotationGoal = 2;
                goToNewRotationTime = 0;
                goToNewRotation = true;
            break;
            // Unlisted combo types behave like NoCombo.
            default:
                blockRenderer.sprite = blockNormal;
                rotationInitial = rotationIndex;
                rotationGoal = 0;
                goToNewRotationTime = 0;
                goToNewRotation = true;
            break;
        }
    }
}
