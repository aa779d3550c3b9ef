using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

//添加渐变颜色组件
public class Gradient : BaseMeshEffect
{
    // 渐变色顶部颜色
    public Color32 topColor = Color.white;
    // 渐变色底部颜色
    public Color32 bottomColor = Color.black;
    /// <summary>
    /// 渐变颜色中间位置比例
    /// </summary> 
    public float center = 0.5f;

    /// <summary>
    /// 修改 Vertex
    /// </summary>
    /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        int dCount = vh.currentVertCount;
        if (dCount == 0)
        {
            return;
        }
        //三角面片信息，这里主要是为了获取文字的上下边界
        List<UIVertex> vertexList = new List<UIVertex>();

        for (int i = 0; i < dCount; i++)
        {
            UIVertex dVertex = new UIVertex();
            vh.PopulateUIVertex(ref dVertex, i);//获取某个顶点的信息
            vertexList.Add(dVertex);
        }

        //获取上下边界
        float top = vertexList[0].position.y;
        float bottom = vertexList[0].position.y;
        for (int i = 1; i < dCount; i++)
        {
            float y = vertexList[i].position.y;
            if (y > top)
            {
                top = y;
            }
            else if (y < bottom)
            {
                bottom = y;
            }
        }
        float hight = top - bottom; //文字留给我们的高度信息 
        for (int i = 0; i < dCount; i++)
        {
            UIVertex dVertex = vertexList[i];
            //按高度比例插值颜色
            Color32 dColor = CenterColor(bottomColor, topColor, hight == 0 ? 0 : (dVertex.position.y - bottom) / hight);
            //设置颜色
            dVertex.color = dColor;
            vh.SetUIVertex(dVertex, i);
        }
    }

    /// <summary>
    /// 颜色插补渐变值
    /// </summary>
    /// <param name="bc"></param>
    /// <param name="tc"></param>
    /// <param name="time"></param>
    /// <returns></returns>
    Color32 CenterColor(Color32 bc, Color32 tc, float time)
    {
        if (center == 0)
        {
            return bc;
        }
        else if (center == 1)
        {
            return tc;
        }

        Color32 mc = Color32.Lerp(bottomColor, topColor, 0.5f);



        Color32 butt = tc;

        if (time < center)
        {
            butt = Color32.Lerp(bottomColor, mc, time / center);
        }
        else
        {
            butt = Color32.Lerp(mc, topColor, (time - center) / (1 - center));
        }

        return butt;
    }



}
