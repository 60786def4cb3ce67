/*
 * Destroys its object on any 2D trigger contact; an object tagged Missile also raises live_missile
 * and leaves an explosion at its position.
 */
using UnityEngine;
using UnityEngine.Events;

public class DestroyOnTriggerEnter : MonoBehaviour
{
    [SerializeField]
    GameObject explosionPrefab;

    /// <summary>
    /// Static, so one event serves all instances and a listener subscribes once.
    /// </summary>
    public static UnityEvent live_missile = new UnityEvent();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (this.gameObject.CompareTag("Missile"))
        {
            live_missile.Invoke();
            Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
