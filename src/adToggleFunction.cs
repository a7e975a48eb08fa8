using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows an ad at game over when adActive is on and the ad service has one ready.
/// </summary>
public class adToggleFunction : MonoBehaviour {

    public static adToggleFunction instance;

    public bool adActive;

    void Awake()
    {
        instance = this;
    }

    public void CheckIfAdActive()
    {
        if (adActive && Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
}
