using UnityEngine;

/// <summary>
/// A component that records a snapshot of itself and puts it back on every level reset.
/// </summary>
public interface IReset<T> where T : ResetInfo
{
    T info { get; set; }

    /// <summary>
    /// Subscribes ApplyResetInfo to LevelReset.resetLevel.
    /// </summary>
    void AddResetListener();

    void RemoveResetListener();

    /// <summary>
    /// Records the snapshot into info.
    /// </summary>
    void AssignResetInfo();

    /// <summary>
    /// Puts the snapshot back; data is the room the camera is in.
    /// </summary>
    void ApplyResetInfo(RoomData data);
}
