/*
 * Keeps a single music manager alive across scene loads: in Awake a later copy destroys its own
 * game object, while the first one is marked DontDestroyOnLoad.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {

    public AudioClip Music;

    static MusicManager instance = null;

    public static MusicManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }
}
