/*
 * Forwards trigger entries on this object to the Door on itself or a parent, which is looked up on
 * first contact.
 */
using UnityEngine;

public class PassUpTriggerEnterToDoor : MonoBehaviour
{
    private Door door;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (door == null)
        {
            door = transform.GetComponentInParent<Door>();
        }

        door.OnTriggerEnter2D(collision);
    }
}
