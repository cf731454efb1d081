using UnityEngine;

// Este script se pone en donde la partícula tiene un parent con una propiedad stop sweqeur en looping y un child con el mismo nombre.

public class BubbleKiller : MonoBehaviour {

    private ParticleSystem psParent;
    private ParticleSystem psChild;

    // Use this for initialization
    void Start () {
        psParent = this.transform.GetComponent<ParticleSystem>();
        psChild = this.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
        // Destroys the object only after both the parent and its first child system have no live
        // particles; the null checks guard against either component being absent.
        if(psParent && psChild) {
            if(psParent.IsAlive() == false && psChild.IsAlive() == false)
                Destroy(gameObject);
        }
    }
}
