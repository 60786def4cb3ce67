/*
 * Copies the sibling Battery's charge in Start and writes it back each time LevelReset.resetLevel
 * fires. The listener is only registered while this component is enabled, so a disabled battery
 * keeps its current charge through a reset.
 */
using UnityEngine;

public class BatteryResetInfo : ResetInfo
{
    public float charge;
}

public class BatteryReset : MonoBehaviour, IReset<BatteryResetInfo>
{
    public BatteryResetInfo info { get; set; } = new BatteryResetInfo();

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
        Battery battery = GetComponent<Battery>();

        info.charge = battery.charge;
    }

    /// <summary>
    /// The RoomData argument is ignored because the saved charge does not depend on the room.
    /// </summary>
    public void ApplyResetInfo(RoomData data)
    {
        Battery battery = GetComponent<Battery>();

        battery.charge = info.charge;
    }
}
