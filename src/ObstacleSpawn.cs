using UnityEngine;

/// <summary>
/// Spawns one random prefab from obj at this position as a child.
/// </summary>
public class ObstacleSpawn : MonoBehaviour {

    public GameObject[] obj;

    // Use this for initialization
    void Start () {
        Spawn();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void Spawn()
    {
        int i = Random.Range(0, obj.Length);
        GameObject clone = Instantiate(obj[i], transform.position, Quaternion.identity);
        clone.transform.parent = transform;
    }
}
