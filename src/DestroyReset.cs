/*
 * Removes its own GameObject whenever a level reset fires. Nothing needs to be recorded, so the
 * info type is empty and AssignResetInfo does nothing.
 */
using UnityEngine;

public class DestroyResetInfo : ResetInfo
{

}

public class DestroyReset : MonoBehaviour, IReset<DestroyResetInfo>
{
    public DestroyResetInfo info { get; set; } = new DestroyResetInfo();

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

    }

    public void ApplyResetInfo(RoomData data)
    {
        // Unity carries out the destruction at the end of the current frame, after all reset
        // listeners have run.
        Destroy(gameObject);
    }
}
