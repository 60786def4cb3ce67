using UnityEngine;

public class Fly : MonoBehaviour
{
    [SerializeField] private float move_speed = 10f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 left = transform.right * -1f;
        // The step is move_speed units per Update call, so it is per frame, not per second.
        transform.position += left * move_speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Wall"))
        { 
            // Wall contact reverses direction and mirrors the sprite by negating x scale.
            move_speed *= -1f;

            Vector3 scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }
    }

}
