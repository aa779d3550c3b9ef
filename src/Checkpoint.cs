/*
 * Wires the Unlock child button so that a click starts this checkpoint through the assigned UI
 * with its id, score and 1, which requires SetUI to have been called first.
 */
using UnityEngine;
using UnityEngine.UI;

internal class Checkpoint : MonoBehaviour
{
    private UI_GameCheckpoint ui;

    public int id;
    public int score;

    private void Awake()
    {
        transform.Find("Unlock").GetComponent<Button>().onClick.AddListener(CheckpointClick);
    }

    public void SetUI(UI_GameCheckpoint ui)
    {
        this.ui = ui;
    }

    private void CheckpointClick()
    {
        ui.GoStart(id, score, 1);
    }
}
