/*
 * Keeps the player's persistent data in PlayerPrefs behind a lazily created singleton. Most
 * properties read their key on every get, using the cached private field as the fallback, and on
 * every set they write the key and call PlayerPrefs.Save, so the field mirrors the last value read
 * or written. Integer lists are stored as comma-joined strings and booleans as their ToString
 * text, both parsed back on read. Score lives only in memory, and setting Gold also notifies
 * onChangeGold listeners.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

internal class GameSave
{
    private static GameSave instance;

    /// <summary>
    /// Invoked with the new total before that total is written to PlayerPrefs; null means no
    /// listener.
    /// </summary>
    public GameEvent<int> onChangeGold;

    /// <summary>
    /// Each get builds a new list from the stored text, so changes to the returned list persist
    /// only after the list is assigned back.
    /// </summary>
    internal List<int> SaveMap
    {
        get
        {
            List<int> tmpSaveMap = new List<int>();
            string tmpSaveMapStr = PlayerPrefs.GetString("SaveMap", string.Empty);
            if (tmpSaveMapStr != string.Empty)
            {
                // A stored "3,0,5" yields [3, 0, 5]; any piece that is not an integer makes
                // int.Parse throw.
                string[] tmpSaveMaps = tmpSaveMapStr.Split(',');
                for (int i = 0; i < tmpSaveMaps.Length; i++)
                {
                    tmpSaveMap.Add(int.Parse(tmpSaveMaps[i]));
                }
            }
            return tmpSaveMap;
        }
        set
        {
            // Joins without a trailing comma, so [3, 0, 5] becomes "3,0,5"; an empty list stores
            // the empty string, which the getter turns back into an empty list.
            string str = string.Empty;
            for (int i = 0; i < value.Count; i++)
            {
                str += value[i];
                if (i + 1 < value.Count)
                {
                    str += ",";
                }
            }
            // Saved immediately, so every assignment costs a full PlayerPrefs.Save.
            PlayerPrefs.SetString("SaveMap", str);

            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Same comma-joined format as SaveMap, under its own key.
    /// </summary>
    internal List<int> SaveBall
    {
        get
        {
            List<int> tmpBallType = new List<int>();
            string tmpBallTypeStr = PlayerPrefs.GetString("SaveBall", string.Empty);
            if (tmpBallTypeStr != string.Empty)
            {
                string[] tmpBallTypes = tmpBallTypeStr.Split(',');
                for (int i = 0; i < tmpBallTypes.Length; i++)
                {
                    tmpBallType.Add(int.Parse(tmpBallTypes[i]));
                }
            }
            return tmpBallType;
        }
        set
        {
            string str = string.Empty;
            for (int i = 0; i < value.Count; i++)
            {
                str += value[i];
                if (i + 1 < value.Count)
                {
                    str += ",";
                }
            }
            PlayerPrefs.SetString("SaveBall", str);

            PlayerPrefs.Save();
        }
    }

    internal int SaveScore
    {
        get
        {
            // The cached field is the fallback, so before anything is stored this returns 0, while
            // SaveLevel below returns 1.
            saveScore = PlayerPrefs.GetInt("SaveScore", saveScore);
            return saveScore;
        }
        set
        {
            saveScore = value;
            PlayerPrefs.SetInt("SaveScore", value);

            PlayerPrefs.Save();
        }
    }

    internal int SaveLevel
    {
        get
        {
            saveLevel = PlayerPrefs.GetInt("SaveLevel", saveLevel);
            return saveLevel;
        }
        set
        {
            saveLevel = value;
            PlayerPrefs.SetInt("SaveLevel", value);

            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Held only in the field, so the current score starts at 0 in each new process and is never
    /// written to PlayerPrefs.
    /// </summary>
    internal int Score
    {
        get
        {
            return score;
        }
        set
        {
            score = value;
        }
    }

    internal int HighScore
    {
        get
        {
            // Unlike the other getters, the fallback here is a literal 0 instead of the cached
            // field.
            highScore = PlayerPrefs.GetInt("HighScore", 0);
            return highScore;
        }
        set
        {
            highScore = value;
            PlayerPrefs.SetInt("HighScore", value);

            PlayerPrefs.Save();
        }
    }

    internal int Gold
    {
        get
        {
            gold = PlayerPrefs.GetInt("Gold", gold);
            return gold;
        }
        set
        {
            // Listeners receive the new total as their argument, and the key is written only after
            // they return.
            gold = value;
            if (onChangeGold != null)
                onChangeGold(gold);
            PlayerPrefs.SetInt("Gold", gold);

            PlayerPrefs.Save();
        }
    }

    internal int PassValue
    {
        get
        {
            passValue = PlayerPrefs.GetInt("PassValue", passValue);
            return passValue;
        }
        set
        {
            // Compared against the cached field, so PlayerPrefs is written only when the value
            // differs from the last one read or set here.
            if (passValue != value)
            {
                passValue = value;
                PlayerPrefs.SetInt("PassValue", passValue);

                PlayerPrefs.Save();
            }
        }
    }

    internal List<int> StarUnlockList
    {
        get
        {
            List<int> tmpStarUnlockList = new List<int>();
            string tmpStarUnlockListStr = PlayerPrefs.GetString("StarUnlockList", string.Empty);
            if (tmpStarUnlockListStr != string.Empty)
            {
                string[] tmpStarUnlockLists = tmpStarUnlockListStr.Split(',');
                for (int i = 0; i < tmpStarUnlockLists.Length; i++)
                {
                    tmpStarUnlockList.Add(int.Parse(tmpStarUnlockLists[i]));
                }
            }
            return tmpStarUnlockList;
        }
        set
        {
            string str = string.Empty;
            for (int i = 0; i < value.Count; i++)
            {
                str += value[i];
                if (i + 1 < value.Count)
                {
                    str += ",";
                }
            }
            PlayerPrefs.SetString("StarUnlockList", str);

            PlayerPrefs.Save();
        }
    }

    internal DateTime RateShowTime
    {
        get
        {
            // Stored with DateTime.ToString and read with DateTime.Parse, both of which use the
            // current culture's format; with no key yet, the default DateTime value is returned.
            if (PlayerPrefs.HasKey("RateShowTime"))
                instance.rateShowTime = DateTime.Parse(PlayerPrefs.GetString("RateShowTime"));
            return instance.rateShowTime;
        }
        set
        {
            if (instance.rateShowTime != value)
            {
                instance.rateShowTime = value;
                PlayerPrefs.SetString("RateShowTime", instance.rateShowTime.ToString());

                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Read from the key only when it exists; otherwise the cached count is returned, which is 0
    /// until it is set.
    /// </summary>
    internal int RateCountOnDay
    {
        get
        {
            if (PlayerPrefs.HasKey("RateCountOnDay"))
                instance.rateCountOnDay = PlayerPrefs.GetInt("RateCountOnDay");
            return instance.rateCountOnDay;
        }
        set
        {
            instance.rateCountOnDay = value;
            PlayerPrefs.SetInt("RateCountOnDay", instance.rateCountOnDay);

            PlayerPrefs.Save();
        }
    }

    internal int GameTime
    {
        get
        {
            // The HasKey check means the fallback only matters before the first write, when 0 is
            // returned; LastGameTime works the same way.
            if (PlayerPrefs.HasKey("GameTime"))
                instance.gameTime = PlayerPrefs.GetInt("GameTime", instance.gameTime);
            return instance.gameTime;
        }
        set
        {
            instance.gameTime = value;
            PlayerPrefs.SetInt("GameTime", instance.gameTime);

            PlayerPrefs.Save();
        }
    }

    internal int LastGameTime
    {
        get
        {
            if (PlayerPrefs.HasKey("LastGameTime"))
                instance.lastGameTime = PlayerPrefs.GetInt("LastGameTime", instance.lastGameTime);
            return instance.lastGameTime;
        }
        set
        {
            instance.lastGameTime = value;
            PlayerPrefs.SetInt("LastGameTime", instance.lastGameTime);

            PlayerPrefs.Save();
        }
    }

    internal bool IsShowBanner
    {
        get
        {
            // With no stored key this returns true, the field's initial value; a stored text that
            // does not parse as a boolean makes bool.Parse throw.
            if (PlayerPrefs.HasKey("IsShowBanner"))
            {
                instance.isShowBanner = bool.Parse(PlayerPrefs.GetString("IsShowBanner"));
            }
            return instance.isShowBanner;
        }

        set
        {
            // Skips the write when the value equals the cached one, as IsShowInterstitial does.
            if (instance.isShowBanner != value)
            {
                instance.isShowBanner = value;

                PlayerPrefs.SetString("IsShowBanner", instance.isShowBanner.ToString());

                PlayerPrefs.Save();
            }
        }
    }

    internal bool IsShowInterstitial
    {
        get
        {
            if (PlayerPrefs.HasKey("IsShowInterstitial"))
            {
                instance.isShowInterstitial = bool.Parse(PlayerPrefs.GetString("IsShowInterstitial"));
            }
            return instance.isShowInterstitial;
        }

        set
        {
            if (instance.isShowInterstitial != value)
            {
                instance.isShowInterstitial = value;

                PlayerPrefs.SetString("IsShowInterstitial", instance.isShowInterstitial.ToString());

                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// The three prop flags and their Free counterparts start false and, unlike the ad flags, write
    /// and save on every set even when unchanged.
    /// </summary>
    internal bool IsBallProp
    {
        get
        {
            if (PlayerPrefs.HasKey("IsBallProp"))
            {
                isBallProp = bool.Parse(PlayerPrefs.GetString("IsBallProp"));
            }
            return isBallProp;
        }
        set
        {
            isBallProp = value;

            PlayerPrefs.SetString("IsBallProp", isBallProp.ToString());

            PlayerPrefs.Save();
        }
    }

    internal bool IsBallTypeProp
    {
        get
        {
            if (PlayerPrefs.HasKey("IsBallTypeProp"))
            {
                isBallTypeProp = bool.Parse(PlayerPrefs.GetString("IsBallTypeProp"));
            }
            return isBallTypeProp;
        }
        set
        {
            isBallTypeProp = value;

            PlayerPrefs.SetString("IsBallTypeProp", isBallTypeProp.ToString());

            PlayerPrefs.Save();
        }
    }

    internal bool IsChangeProp
    {
        get
        {
            if (PlayerPrefs.HasKey("IsChangeProp"))
            {
                isChangeProp = bool.Parse(PlayerPrefs.GetString("IsChangeProp"));
            }
            return isChangeProp;
        }
        set
        {
            isChangeProp = value;

            PlayerPrefs.SetString("IsChangeProp", isChangeProp.ToString());

            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// Grid clears these Free flags when a prop is used for free; when a flag is not set, Grid
    /// charges gold for that use instead.
    /// </summary>
    internal bool IsBallPropFree
    {
        get
        {
            if (PlayerPrefs.HasKey("IsBallPropFree"))
            {
                isBallPropFree = bool.Parse(PlayerPrefs.GetString("IsBallPropFree"));
            }
            return isBallPropFree;
        }
        set
        {
            isBallPropFree = value;

            PlayerPrefs.SetString("IsBallPropFree", isBallPropFree.ToString());

            PlayerPrefs.Save();
        }
    }

    internal bool IsBallTypePropFree
    {
        get
        {
            if (PlayerPrefs.HasKey("IsBallTypePropFree"))
            {
                isBallTypePropFree = bool.Parse(PlayerPrefs.GetString("IsBallTypePropFree"));
            }
            return isBallTypePropFree;
        }
        set
        {
            isBallTypePropFree = value;

            PlayerPrefs.SetString("IsBallTypePropFree", isBallTypePropFree.ToString());

            PlayerPrefs.Save();
        }
    }

    internal bool IsChangePropFree
    {
        get
        {
            if (PlayerPrefs.HasKey("IsChangePropFree"))
            {
                isChangePropFree = bool.Parse(PlayerPrefs.GetString("IsChangePropFree"));
            }
            return isChangePropFree;
        }
        set
        {
            isChangePropFree = value;

            PlayerPrefs.SetString("IsChangePropFree", isChangePropFree.ToString());

            PlayerPrefs.Save();
        }
    }




    /// <summary>
    /// Created on first access and reused afterwards; the properties that use the static instance
    /// field work on this same object.
    /// </summary>
    public static GameSave Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameSave();
            }
            return instance;
        }
    }

    /// <summary>
    /// These initial values are the fallbacks before any key is stored: level 1, 10 gold, pass
    /// value 1, and both ad flags true.
    /// </summary>
    private int saveLevel = 1;
    private int saveScore;
    private int score;
    private int highScore;
    private int gold = 10;
    private int passValue = 1;
    private DateTime rateShowTime;
    private int rateCountOnDay;
    private int gameTime;
    private int lastGameTime;
    private bool isShowBanner = true;
    private bool isShowInterstitial = true;
    private bool isBallProp;
    private bool isBallTypeProp;
    private bool isChangeProp;
    private bool isBallPropFree;
    private bool isBallTypePropFree;
    private bool isChangePropFree;

    /// <summary>
    /// The private constructor leaves Instance as the only way to obtain the object.
    /// </summary>
    private GameSave()
    {

    }
}
