/*
 * Draws three buttons on every GUI pass, and each one switches to a demo scene by name: the
 * analytics menu, push, or social.
 */
using UnityEngine;
using Share;

public class Entry : MonoBehaviour
{
    void OnGUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "AnalyticsEntry"))
        {
            Application.LoadLevel("AnalyticsEntry");
        }
        if (GUI.Button(new Rect(150, 300, 500, 100), "Push"))
        {
            Application.LoadLevel("PushDemo");
        }
        if (GUI.Button(new Rect(150, 500, 500, 100), "Social"))
        {
            Application.LoadLevel("SocialDemo");
        }
    }


}
