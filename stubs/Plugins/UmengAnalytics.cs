// Stand-in for Umeng.Analytics, the Umeng analytics plug-in: starting it only logs.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Start()
        {
            Debug.Log("Umeng analytics started");
        }
    }
}
