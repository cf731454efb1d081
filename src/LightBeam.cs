/*
 * Runs one faint light beam sprite through its life. StartBeam, called by the parent
 * LightGenerator right after spawning, sets a random position, tint, tilt and drift. Update then
 * fades the beam in to a random target alpha and drifts its rotation, alpha and width until
 * maxTime seconds pass. Finally it fades the beam out and destroys it. StartBeam must run before
 * the first Update, because sr is only assigned there.
 */
using UnityEngine;

public class LightBeam : MonoBehaviour
{
    public float speed;
    public float maxTime;

    SpriteRenderer sr;

    LightGenerator generator;

    float alpha;
    float rotaionIndex;
    float alphaIndex;
    float scaleIndex;

    float time;
    bool dying;
    float dieTime;
    bool starting = true;

    float startTime;

    Vector3 rotationVector;

    public void StartBeam()
    {
        generator = transform.parent.gameObject.GetComponent<LightGenerator>();

        sr = GetComponent<SpriteRenderer>();
        sr.sprite = generator.GetSprite();

        alpha = Random.Range(0.02f, 0.05f);

        sr.color = new Color(generator.mainColor.r, generator.mainColor.g, generator.mainColor.b, 0);
        transform.position = new Vector3(Random.Range(-25, 25), 68);

        // The tilt follows the spawn x, so a beam at x = 20 starts 4 degrees off vertical and then
        // keeps turning toward its own side.
        transform.Rotate(new Vector3(0 ,0 , transform.position.x * 0.2f));
        if(transform.position.x >= 0)
        {
            rotaionIndex = Random.Range(0f , 0.02f);
        }
        else
        {
            rotaionIndex = Random.Range(-0.02f, 0f);
        }

        alphaIndex = Random.Range(-0.0002f, 0.0002f);

        // The width change takes the same sign as the alpha change, so beams that brighten widen
        // and beams that dim narrow.
        if (alphaIndex >= 0)
        {
            scaleIndex = Random.Range(0.002f, 0.01f);
        }
        else
        {
            scaleIndex = Random.Range(-0.01f, -0.002f);
        }

        rotationVector = new Vector3(0, 0, rotaionIndex);

    }
    private void Update()
    {
        // First blend
        if (starting)
        {
            startTime += Time.deltaTime;
            if (sr.color.a >= alpha)
            {
                starting = false;
            }
            else
            {
                // The fade-in adds 0.0002 per frame, so reaching an alpha of 0.04 takes 200
                // frames.
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a + 0.0002f);
            }
        }
        else
        {
            // Running
            if (!dying)
            {
                time += Time.deltaTime;
                if (time > maxTime)
                {
                    dying = true;
                }
                else
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a + alphaIndex);

                    transform.Rotate(rotationVector);

                    // Width only changes while it is strictly between 0.3 and 2; once it crosses
                    // either bound it stays fixed.
                    if (transform.localScale.x > 0.3f && transform.localScale.x < 2f)
                    {
                        transform.localScale = new Vector3(transform.localScale.x + scaleIndex, 1);
                    }

                }
            }
            // Dying
            else
            {
                dieTime += Time.deltaTime;
                if (sr.color.a <= 0)
                {
                    Destroy(gameObject);
                }
                else
                {
                    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a - 0.001f);
                }
            }
        }
    }

}
