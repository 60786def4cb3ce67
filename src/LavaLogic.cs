/*
 * Raises the static InLava and LeftLava events when a Player-tagged collider enters or leaves this
 * trigger. The events are shared by every lava object, so crossing two overlapping triggers fires
 * twice.
 */
using UnityEngine;
using UnityEngine.Events;

public class LavaLogic : MonoBehaviour
{
    public static UnityEvent InLava = new UnityEvent();
    public static UnityEvent LeftLava = new UnityEvent();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            InLava.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Debug.Log("Leaving Lava");
            LeftLava.Invoke();
        }
    }
}
