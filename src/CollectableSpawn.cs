/*
 * Populates this segment once at Start: it picks a random set of distinct x spawn points and
 * places one clone under this transform at each, at a random height between yMin and yMax. A
 * power-up is chosen with about 50% chance only while the player's pwrUpSpawned flag is false, and
 * placing one sets that flag, so at most one power-up appears until the player clears the flag
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectableSpawn : MonoBehaviour {

    Runner2DPlayerController playerController;
    public int minSpawns;
    public Transform[] xSpawns;
    public float yMin;
    public float yMax;
    public GameObject[] col;
    public GameObject pwrUp;

    // Use this for initialization
    void Start () {
        playerController = GameObject.Find("CowBoyKlaus").GetComponent<Runner2DPlayerController>();
        Spawn();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public List<Transform> getRandomPositions()
    {
        List<Transform> positions = new List<Transform>();
        // Integer Random.Range excludes the upper bound, so the count runs from minSpawns to
        // xSpawns.Length, and the distinct-pick loop below needs minSpawns no greater than
        // xSpawns.Length to finish.
        int numberOfSpawns = Random.Range(minSpawns, xSpawns.Length + 1);

        while (numberOfSpawns > 0)
        {
            int i = Random.Range(0, xSpawns.Length);
            if (!positions.Contains(xSpawns[i]))
            {
                positions.Add(xSpawns[i]);
                numberOfSpawns--;
            }
        }

        return positions;
    }

    void Spawn()
    { 

        foreach (Transform position in getRandomPositions())
        {
            //Decide if the new instantiated object should be a coin or a powerUp
            if (playerController.pwrUpSpawned == false && Random.value <= 0.5)
            {
                GameObject clone = Instantiate(pwrUp);
                clone.transform.parent = transform;
                float positionX = position.position.x;
                float randomY = Random.Range(yMin, yMax);
                clone.transform.position = new Vector3(positionX, randomY, 0);
                playerController.pwrUpSpawned = true;
            }
            else
            {
                int random = Random.Range(0, col.Length);
                GameObject clone = Instantiate(col[random]);
                clone.transform.parent = transform;
                float positionX = position.position.x;
                float randomY = Random.Range(yMin, yMax);
                clone.transform.position = new Vector3(positionX, randomY, 0);
            }
        }
    }
}
