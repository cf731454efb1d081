/*
 * Sets the emission rate, particle cap and start colours of two child particle systems according
 * to the combo type, and can wipe their live particles. Awake must run first to cache the systems
 * and their modules.
 */
using UnityEngine;
using Controller;

public class FastComboParticle : MonoBehaviour {

    private ParticleSystem ps1;
    /// <summary>
    /// Module structs write through to their particle system, so setting properties on these cached
    /// copies changes the live system.
    /// </summary>
    ParticleSystem.MainModule psM1;
    ParticleSystem.EmissionModule psE1;
    private ParticleSystem ps2;
    ParticleSystem.MainModule psM2;
    ParticleSystem.EmissionModule psE2;

    void Awake () {
        ps1 = transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
        psM1 = ps1.main;
        psE1 = ps1.emission;
        ps2 = transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        psM2 = ps2.main;
        psE2 = ps2.emission;
    }

    public void ChangeCombo (ScoreManager.ComboType comboType) {
        switch(comboType) {
            case ScoreManager.ComboType.NoCombo:
                // Only the rate is zeroed; the cap and colours from the last combo stay, and
                // particles already alive finish their lifetime.
                psE1.rateOverTime = 0;
                psE2.rateOverTime = 0;
            break;
            case ScoreManager.ComboType.Combo1:
                psE1.rateOverTime = 2;
                psM1.maxParticles = 5;
                psM1.startColor = new ParticleSystem.MinMaxGradient(new Color(1,1,1,0.078f),new Color(1,1,1,0.16f));
                psE2.rateOverTime = 2;
                psM2.maxParticles = 5;
                psM2.startColor = new ParticleSystem.MinMaxGradient(new Color(1,1,1,0.078f),new Color(1,1,1,0.16f));
            break;
            case ScoreManager.ComboType.Combo2:
                psE1.rateOverTime = 5;
                psM1.maxParticles = 15;
                // Combo2 shares Combo1's faint white minimum but its maximum is a yellow tint, and
                // it raises rate to 5 and the cap to 15.
                psM1.startColor = new ParticleSystem.MinMaxGradient(new Color(1,1,1,0.078f),new Color(1,0.92f,0,0.16f));
                psE2.rateOverTime = 5;
                psM2.maxParticles = 15;
                psM2.startColor = new ParticleSystem.MinMaxGradient(new Color(1,1,1,0.078f),new Color(1,0.92f,0,0.16f));
            break;
            default:
                psE1.rateOverTime = 0;
                psE2.rateOverTime = 0;
            break;
        }
    }

    /// <summary>
    /// Removes live particles immediately without changing the emission settings.
    /// </summary>
    public void Clear () {
        ps1.Clear();
        ps2.Clear();
    }
}
