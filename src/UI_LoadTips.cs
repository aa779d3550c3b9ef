/*
 * Asks whether to begin a fresh game or resume a saved one. SetInfo has to be called first, since
 * it stores the one-shot start callback and the chosen level. A new game invokes the callback with
 * false and the chosen level and then wipes the saved map, balls, score and level. Resume invokes
 * it with true and the saved level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class UI_LoadTips : AUIBase
{
    private DifficultyInfo<bool, int> onGameStart;

    Button newGame, saveGame;
    int gameLevel;

    private void Awake()
    {
        newGame = transform.Find("BG/Root/NewGame").GetComponent<Button>();
        newGame.onClick.AddListener(NewGame);

        saveGame = transform.Find("BG/Root/SaveGame").GetComponent<Button>();
        saveGame.onClick.AddListener(SaveGame);

    }

    public void SetInfo(DifficultyInfo<bool, int> gameStart, int level)
    {
        onGameStart = gameStart;
        gameLevel = level;
    }

    /// <summary>
    /// The callback is cleared after it runs, so a second button press does nothing.
    /// </summary>
    void StartGame(bool isLoad, int level)
    {
        if (onGameStart != null)
        {
            onGameStart(isLoad, level);
            onGameStart = null;
        }
    }

    void NewGame()
    {
        // The callback runs before ClearFile, so the start code still sees the old save values.
        StartGame(false, gameLevel);
        ClearFile();
        CloseUI();
    }

    void SaveGame()
    {
        StartGame(true, GameSave.Instance.SaveLevel);
        CloseUI();
    }

    void ClearFile()
    {
        List<int> l = new List<int>();
        GameSave.Instance.SaveMap = l;
        GameSave.Instance.SaveBall = l;
        GameSave.Instance.SaveScore = 0;
        GameSave.Instance.SaveLevel = 0;
    }

    void CloseUI()
    {
        gameObject.SetActive(false);
    }
}
