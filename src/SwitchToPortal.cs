/*
 * Pressing the 4 key loads the Portal scene and clears Door.assignedPlayer.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SwitchToPortal : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha4)) {
            SceneManager.LoadScene("Portal");
            Door.assignedPlayer = false;
        } 
    }
}
