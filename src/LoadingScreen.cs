/*
 * Each frame copies Application.isLoadingLevel into loading, and OnGUI draws loadingTexture over
 * the full screen while it is set.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

  // Your loading screen

  public Texture loadingTexture;

  bool loading = true;

  void Update() {
    if (Application.isLoadingLevel)
      loading = true;
    else
      loading = false;
  }

  void OnGUI() {
    if (loading)
      GUI.DrawTexture (new Rect(0,0,Screen.width, Screen.height), loadingTexture);
  }

}
