/*
 * On Awake, turns off vsync, which would otherwise override targetFrameRate, and caps the frame
 * rate at 60.
 */
using UnityEngine;

public class EECS494Helper : MonoBehaviour {
  
  void Awake() {
    ConfigureGame();
  }

  void ConfigureGame() {
    Debug.Log("Setting desired framerate to 60fps. Disabling vsync.");
    Application.targetFrameRate = 60;
    QualitySettings.vSyncCount = 0;
  }
}
