/*
 * Pushes a 3D rigidbody with the horizontal and vertical input axes, held to the XY plane, and
 * passes each collision to every registered callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class EECS494FunBallController : MonoBehaviour
{
    public float acceleration = 1;
    Rigidbody rb;

    public delegate void VoidFunctionCollisionParam(Collision coll);
    public List<VoidFunctionCollisionParam> collision_callbacks = new List<VoidFunctionCollisionParam>();

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The assignment replaces any constraints already set on the body.
        this.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
    }

    // Update is called once per frame
    void Update()
    {
        // Axis values in the range -1 to 1, times acceleration, are added as velocity per second;
        // full right with acceleration 1 adds one unit per second each second.
        rb.linearVelocity += new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) * acceleration * Time.deltaTime;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Callbacks run in list order, each given the same Collision.
        foreach (var callback in collision_callbacks) {
            callback(collision);
        }
    }
}
