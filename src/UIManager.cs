/*
 * Keeps one registry of UI panels under this canvas, keyed by GameObject name, and reaches them
 * through the static Instance. A panel is resolved from an existing child first and from a
 * "UI/<name>" prefab under Resources second, and it is then cached so later lookups reuse the same
 * object. GetUI activates a panel, and the onTop overload also brings it to the front. CloseUI
 * hands off to the panel's own AUIBase.Close. Every panel that callers cast the result to must
 * carry an AUIBase component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first UIManager to wake; any later UIManager leaves this reference unchanged.
    /// </summary>
    static UIManager instance;
    public static UIManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Cache from panel name to panel object, filled only by LoadUI.
    /// </summary>
    Dictionary<string, GameObject> loadedUI = new Dictionary<string, GameObject>();

    internal Canvas Canvas
    {
        get
        {
            return GetComponent<Canvas>();
        }
    }

    private void Awake()
    {
        if (instance == null)
            instance = this;

        // Registers each panel already placed under the canvas and closes it, so the scene starts
        // with every panel hidden. A second child with the same name is skipped.
        for (int i = 0; i < transform.childCount; ++i)
        {
            string name = transform.GetChild(i).gameObject.name;
            if (!loadedUI.ContainsKey(name))
            {
                LoadUI(name);
                CloseUI(name);
            }
        }
    }

    /// <summary>
    /// Returns null when the name matches neither a child nor a Resources prefab, and in that case
    /// nothing is cached.
    /// </summary>
    AUIBase LoadUI(string name)
    {
        if (!loadedUI.ContainsKey(name))
        {
            GameObject go;
            if (transform.Find(name) == null)
            {
                go = Resources.Load<GameObject>("UI/" + name);
                if (go != null)
                {
                    go = Instantiate(go, transform);
                    go.name = name;
                }
            }
            else
            {
                go = transform.Find(name).gameObject;
            }

            if (go != null)
            {
                loadedUI.Add(name, go);
            }
            else
            {
                return null;
            }
        }

        return loadedUI[name].GetComponent<AUIBase>();
    }

    /// <summary>
    /// 打开UI界面
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns>UI</returns>
    internal AUIBase GetUI(string name)
    {
        // The name must resolve through LoadUI, because the lookups below index the cache
        // directly. SetAsFirstSibling puts the panel first in hierarchy order, which draws it
        // beneath its siblings.
        AUIBase ui = LoadUI(name);
        if (!loadedUI[name].activeInHierarchy)
            loadedUI[name].SetActive(true);

        loadedUI[name].transform.SetAsFirstSibling();
        return ui;
    }

    /// <summary>
    /// 检查界面是否已打开
    /// </summary>
    /// <param name="name">界面名称</param>
    /// <returns>true or false</returns>
    internal bool IsOpend(string name)
    {
        // An unregistered name makes the dictionary indexer throw, and the catch turns that into
        // false.
        try
        {
            return loadedUI[name].activeInHierarchy;
        }
        catch
        {
            return false;
        }
    }

    internal AUIBase GetUI(string name, bool onTop)
    {
        AUIBase ui = GetUI(name);
        // SetAsLastSibling undoes the first-sibling move made by GetUI, so the panel draws above
        // its siblings.
        if (onTop)
            loadedUI[name].transform.SetAsLastSibling();
        return ui;
    }

    internal void CloseUI(string name)
    {
        if (loadedUI.ContainsKey(name))
            loadedUI[name].GetComponent<AUIBase>().Close();
    }

}
