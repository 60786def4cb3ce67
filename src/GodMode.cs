using UnityEngine;

public class GodMode : MonoBehaviour
{
    /// <summary>
    /// Static and shared across the game, so it stays set between scenes and can be read anywhere.
    /// </summary>
    public static bool god_mode = false;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Key 1 flips the flag each time it is pressed.
        if (Input.GetKeyDown(KeyCode.Alpha1)){
            if (god_mode == false){
                god_mode = true;
                Debug.Log("God Mode ON");
            } else {
                god_mode = false;
                Debug.Log("God Mode OFF");
            }            
        }
    }
}
