/*
 * Keeps the first DoorManager as the static Instance; any later copy removes only this component,
 * not its GameObject.
 */
using UnityEngine;

public class DoorManager : MonoBehaviour
{
    public static DoorManager Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }
}
