/*
 * Records an object's transform and Rigidbody2D motion in Start and restores them whenever the
 * level resets, so a physics object returns to its starting pose and speed.
 */
using UnityEngine;

public class RigidBodyResetInfo : ResetInfo
{
    /// <summary>
    /// These defaults only matter if a reset fires before Start has run AssignResetInfo.
    /// </summary>
    public Vector3 position = Vector3.zero;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Vector2 velocity = Vector3.zero;
    public float angularVelocity;
}

public class RigidBodyReset : MonoBehaviour, IReset<RigidBodyResetInfo>
{
    public RigidBodyResetInfo info { get; set; } = new RigidBodyResetInfo();

    void OnEnable()
    {
        AddResetListener();
    }

    void OnDisable()
    {
        RemoveResetListener();
    }

    void Start()
    {
        AssignResetInfo();
    }

    public void AddResetListener()
    {
        LevelReset.resetLevel.AddListener(ApplyResetInfo);
    }

    public void RemoveResetListener()
    {
        LevelReset.resetLevel.RemoveListener(ApplyResetInfo);
    }

    public void AssignResetInfo()
    {
        // Taken once, so every reset returns the object to its Start state rather than to a later
        // position.
        info.position = transform.position;
        info.rotation = transform.rotation;
        info.localScale = transform.localScale;

        Rigidbody2D rigid = GetComponent<Rigidbody2D>();

        info.velocity = rigid.linearVelocity;
        info.angularVelocity = rigid.angularVelocity;
    }

    public void ApplyResetInfo(RoomData data)
    {
        transform.position = info.position;
        transform.rotation = info.rotation;
        transform.localScale = info.localScale;

        Rigidbody2D rigid = GetComponent<Rigidbody2D>();

        // Velocities are restored along with the pose, so a body that started moving resumes that
        // motion after a reset.
        rigid.linearVelocity = info.velocity;
        rigid.angularVelocity = info.angularVelocity;
    }
}
