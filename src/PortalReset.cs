/*
 * On a level reset, clears both static portal flags on PortalManager and moves each portal to the
 * origin with no rotation. The listener is registered with resetLevel only while this component is
 * enabled.
 */
using UnityEngine;

public class PortalResetInfo
{

}

public class PortalReset : MonoBehaviour
{
    public PlayerResetInfo info { get; set; } = new PlayerResetInfo();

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
        // The flags are static, so clearing them here affects every PortalManager.
        PortalManager.BPortalActive = false;
        PortalManager.OPortalActive = false;

        PortalManager manager = GetComponent<PortalManager>();

        manager.portal1.changePos(Vector3.zero, Quaternion.identity);
        manager.portal2.changePos(Vector3.zero, Quaternion.identity);
    }
}
