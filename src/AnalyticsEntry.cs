/*
 * Draws three immediate-mode buttons on every GUI pass, and each one loads a scene by name:
 * "Dplus", "Game", or back to "UmengDemo".
 */
using UnityEngine;
using Share;

public class AnalyticsEntry : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "Dplus"))
        {
            Application.LoadLevel("Dplus");
        }

        if (GUI.Button(new Rect(150, 300, 500, 100), "Game"))
        {
            Application.LoadLevel("Game");
        }
        if (GUI.Button(new Rect(150, 500, 500, 100), "back"))
        {
            Application.LoadLevel("UmengDemo");
        }
    }
}
