/*
 * Lets the holder pick up and put down one cube with the C key. Trigger callbacks track the nearby
 * cube and show or hide a prompt, and Update grabs or drops that cube. While a cube is held, it is
 * pinned to cubePos every frame with its colliders off and its Rigidbody2D motion zeroed.
 */
using UnityEngine;

public class GrabCube : MonoBehaviour
{
    [SerializeField]
    GameObject cubePos;

    [SerializeField]
    GameObject cubeText;

    [HideInInspector]
    public GameObject nearCube;
    [HideInInspector]
    public GameObject heldCube;
    
    [HideInInspector]
    public bool hasHeldCube;

    [SerializeField]
    private float heldSize = 0.45f;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.CompareTag("Cube")){
            if (!hasHeldCube && cubeText){
                cubeText.SetActive(true);
            }
            
            nearCube = collision.transform.parent.gameObject;
        }
    }

    private void OnTriggerExit2D(Collider2D collision){
        if (collision.CompareTag("Cube")){
            nearCube = null;
            
            if(cubeText){
                cubeText.SetActive(false);
            }
        }
    }

    void Update(){
        // C while near a cube grabs it if none is held, and otherwise C drops the held cube.
        if (Input.GetKeyDown(KeyCode.C) && nearCube && !heldCube){
            heldCube = nearCube;

            heldCube.transform.localScale = Vector3.one * heldSize;

            hasHeldCube = true;

            if (cubeText != null){
                cubeText.SetActive(false);
            }

            Collider2D[] colliders = heldCube.GetComponents<Collider2D>();

            foreach (var collider in colliders)
            {
                collider.enabled = false;
            }

            nearCube = null;
        } else if (Input.GetKeyDown(KeyCode.C) && heldCube){
            // The dropped cube lands at the holder's position, so it is set as nearCube directly
            // instead of waiting for a new trigger entry.
            nearCube = heldCube;

            nearCube.transform.position = transform.position;
            nearCube.transform.localScale = Vector3.one;

            Collider2D[] colliders = heldCube.GetComponents<Collider2D>();

            foreach (var collider in colliders)
            {
                collider.enabled = true;
            }

            heldCube = null;
            hasHeldCube = false;
        }

        if (heldCube) {
            heldCube.transform.position = cubePos.transform.position;
            heldCube.transform.rotation = Quaternion.identity;

            Rigidbody2D rigid = heldCube.GetComponent<Rigidbody2D>();

            // Zeroed each frame so no speed builds up while the cube is held, and it is released
            // at rest.
            rigid.linearVelocity = Vector3.zero;
            rigid.angularVelocity = 0;
        }
    }

    public bool HasCube()
    {
        return heldCube != null;
    }
}
