/*
 * Destroys its object once it strays more than destroyDistance from the main camera on either
 * axis, with a separate check for each axis.
 */
using UnityEngine;

public class DestroyOffCamera : MonoBehaviour
{
    [SerializeField]
    float destroyDistance = 8f;
    
    void Update()
    {
        Transform cam = Camera.main.transform;
        Transform obj = transform;

        float dX = Mathf.Abs(cam.position.x - obj.position.x);
        float dY = Mathf.Abs(cam.position.y - obj.position.y);

        if(dX > destroyDistance || dY > destroyDistance)
        {
            if (this.gameObject.CompareTag("Missile"))
            {
                // A missile raises the shared live_missile event before it goes, as
                // DestroyOnTriggerEnter does when a missile hits something.
                DestroyOnTriggerEnter.live_missile.Invoke();
            }
            Destroy(this.gameObject);
        }
    }
}
