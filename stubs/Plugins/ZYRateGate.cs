// Stand-in for the ZY SDK's rating gate, the component SDKTool.RateGate returns: rating can be
// asked for while the device is online.
using UnityEngine;

public class ZYRateGate : MonoBehaviour
{
    public bool IsCanRate()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
