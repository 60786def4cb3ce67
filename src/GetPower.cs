/*
 * Holds a powered flag that other components read and that SetPower overwrites.
 */
using UnityEngine;

public class GetPower : MonoBehaviour
{
    public bool powered;

    public virtual void SetPower(bool power)
    {
        powered = power;
    }
}
