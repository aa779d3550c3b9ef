/*
 * On Awake, fits the map and ball grids to mapRoot. The cell side is the smaller of the width and
 * the height minus 50, divided by GameDefine.mapRowCount, and balls get 80% of it. For 700×750
 * with 7 rows, cells are 100 and balls 80.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 用于检查点界面Awake中的初始化
/// </summary>
public class FitNode : MonoBehaviour
{
    private static FitNode instance;
    public static FitNode Instance { get { return instance; } }

    public Image img;
    public RectTransform mapRoot;
    public RectTransform mapGrid;
    public RectTransform ballGrid;
    public RectTransform ball;

    public Vector2 ball_CellSize;

    private FitNode()
    {
    }

    private void Awake()
    {
        instance = this;
        TransformByResolvingPower();
    }

    public void TransformByResolvingPower()
    {
        float l = Mathf.Min(mapRoot.rect.size.x, mapRoot.rect.size.y - 50) / GameDefine.mapRowCount;
        ball_CellSize = Vector2.one * l * 0.8f;
        mapGrid.GetComponent<GridLayoutGroup>().cellSize = Vector2.one * l;
        ballGrid.GetComponent<GridLayoutGroup>().cellSize = ball_CellSize;
        ball.sizeDelta = ball_CellSize;
    }
}
