/*
 * On Awake, sets page1's grid cells to squares one fifth of page's shorter side, so a 1000×800
 * page gives 160, and stores this component as the instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class FitCheckpoint : MonoBehaviour
{
    private static FitCheckpoint instance;
    public static FitCheckpoint Instance { get { return instance; } }

    public RectTransform page;
    public Transform page1;
    public Transform page2;
    public Transform PageSpot;

    private FitCheckpoint()
    {
    }

    private void Awake()
    {
        instance = this;
        float l = Mathf.Min(page.rect.size.x, page.rect.size.y) / 5;
        page1.GetComponent<GridLayoutGroup>().cellSize = Vector2.one * l;
    }
}
