/*
 * Moves this object's particle renderer to the Player sorting layer at order -1, behind that
 * layer's sprites at order 0 or above.
 */
using UnityEngine;

public class CreatingParticleSortingLayerFix : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "Player";
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = -1;
	}
}
