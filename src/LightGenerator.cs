/*
 * Spawns light beam children under its own transform: one in Awake, then one every 2 or 3 seconds.
 * Restart destroys all current children before spawning a fresh beam.
 */
using UnityEngine;

public class LightGenerator : MonoBehaviour
{
    public Sprite lightSprite;

    public GameObject lightBeamPrefab;

    public Color mainColor;

    float time;
    float maxTime = 2;

    GameObject lightObject;
    private void Awake()
    {
        CreateNewBeam();
    }
    private void Update()
    {
        time += Time.deltaTime;
        if(time > maxTime)
        {
            time = 0;

            // The integer overload excludes its upper bound, so the next gap is 2 or 3 seconds,
            // and beam lifetimes below are 4 or 5 seconds.
            maxTime = Random.Range(2, 4);
            CreateNewBeam();
        }
    }
    public void Restart()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        CreateNewBeam();
    }


    void CreateNewBeam()
    {
        lightObject = Instantiate(lightBeamPrefab, transform);
        lightObject.GetComponent<LightBeam>().maxTime = Random.Range(4, 6);
        lightObject.GetComponent<LightBeam>().StartBeam();
    }

    public Sprite GetSprite()
    {
        return lightSprite;
    }
}
