/*
 * Checks this object's GetPower flag each frame and calls SetPower on every entry in sources only
 * when the flag changes, so targets are not overwritten on frames without a change.
 */
using UnityEngine;

public class SendPower : MonoBehaviour
{
    [SerializeField]
    GetPower[] sources;

    GetPower power;

    bool lastPower;

    void Start()
    {
        power = GetComponent<GetPower>();

        lastPower = power.powered;
    }
    
    void Update()
    {
        if (lastPower != power.powered)
        {
            lastPower = power.powered;

            foreach (var source in sources)
            {
                source.SetPower(lastPower);
            }
        }
    }
}
