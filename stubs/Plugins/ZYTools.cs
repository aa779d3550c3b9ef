// Stand-in for ZYTools, the ZY SDK's tool component: remote ("online") parameters and the rating
// dialog. The parameters are read from zy_params.json, a JSON object of string pairs in
// Application.persistentDataPath; the dialog is printed and answered "not now" unless a test
// answers it rated.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class ZYTools : MonoBehaviour
{
    /// <summary>
    /// The file in Application.persistentDataPath that holds the remote parameters.
    /// </summary>
    public const string ParamsFileName = "zy_params.json";

    /// <summary>
    /// Set only by a test: the rating dialog is then answered rated (kOnRateBlock).
    /// </summary>
    internal static bool AnswerRated;

    // Plain delegate fields, as in the SDK: callers add with += and may assign with =.
    public Action<string> kOnGetParamBack;
    public Action<string> kOnGetParamError;
    public Action kOnRateBlock;
    public Action kOnRateTipCancelBlock;
    public Action kOnBigPicClose;

    Dictionary<string, string> parameters;
    bool fetchPending;
    bool ratePending;

    public void Init(string key, string platform, string appId)
    {
        Debug.Log("ZYTools.Init key=" + key + " platform=" + platform + " appId=" + appId);
    }

    /// <summary>
    /// The fetch runs on this component's next Update, so handlers attached right after this call
    /// still get the answer.
    /// </summary>
    public void InitAdsdk()
    {
        fetchPending = true;
    }

    /// <summary>
    /// null until the parameters have been fetched; then the value, or "" for a key the file lacks.
    /// </summary>
    public string GetParamOf(string key)
    {
        if (parameters == null)
        {
            return null;
        }
        string value;
        return parameters.TryGetValue(key, out value) ? value : string.Empty;
    }

    /// <summary>
    /// Prints the dialog; the answer comes on a later Update.
    /// </summary>
    public void RateWithTip(string title, string text, string ok, string cancel, string success)
    {
        Debug.Log("ZYTools.RateWithTip title=" + title + " text=" + text + " ok=" + ok + " cancel=" + cancel
            + " success=" + success);
        ratePending = true;
    }

    void Update()
    {
        if (fetchPending)
        {
            fetchPending = false;
            Fetch();
        }
        if (ratePending)
        {
            ratePending = false;
            Action answer = AnswerRated ? kOnRateBlock : kOnRateTipCancelBlock;
            answer?.Invoke();
        }
    }

    void Fetch()
    {
        string path = Path.Combine(Application.persistentDataPath, ParamsFileName);
        if (!File.Exists(path))
        {
            kOnGetParamError?.Invoke("no remote parameters: " + path + " not found");
            return;
        }
        string text = File.ReadAllText(path);
        Dictionary<string, string> read;
        try
        {
            read = JsonMapper.ToObject<Dictionary<string, string>>(text);
        }
        catch (JsonException e)
        {
            kOnGetParamError?.Invoke("bad remote parameters in " + path + ": " + e.Message);
            return;
        }
        if (read == null)
        {
            kOnGetParamError?.Invoke("bad remote parameters in " + path + ": not a JSON object");
            return;
        }
        parameters = read;
        kOnGetParamBack?.Invoke(text);
    }
}
