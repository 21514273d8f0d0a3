/*
 * Gives the rest of the game one singleton for the static LeBooSDK calls. Each method passes its
 * arguments straight to LeBooSDK, and the callback setters hand the given delegate to a LeBooSDK
 * field.
 */
using UnityEngine;
using Client.NativePlugins;

public class LeBoManeger : SolreLor.TSingleton<LeBoManeger>
{
    public string AppID = "YOUR_APP_ID";
    public string AppSecret = "YOUR_APP_SECRET";
    public void OpenLeBoInitSDK(System.Action<string> action)
    {
        // AppID and AppSecret are read when this runs, so any values assigned to them beforehand
        // are the ones sent.
        LeBooSDK.OpenLeBoInitSDK(AppID, AppSecret, (strInit) =>
        {
            action?.Invoke(strInit);
        });
    }
    public void StartInstance(System.Action<string> action)
    {
        LeBooSDK.StartInstance((str) =>
        {
            action?.Invoke(str);
        });
    }
    public void StartPlay(int index, string Url, int type, int timeStart)
    {
        LeBooSDK.StartPlay(index, Url, type, timeStart);
    }
    public void ResetPlay()
    {
        LeBooSDK.ResetPlay();
    }
    public void UpdateSliderAction(System.Action<int, int> action)
    {
        // This assigns rather than adds with +=, so each call replaces the handler set by the
        // previous call.
        LeBooSDK.UpdateSliderAction = action;
    }
    public void ActionError(System.Action<string> action)
    {
        LeBooSDK.ActionError = action;
    }
    public void PauseConnectPlay()
    {
        LeBooSDK.PauseConnectPlay();
    }
    public void StopConnectPlay()
    {
        // Stops with an empty completion callback, then unbinds exactly as UnbindDestory does.
        LeBooSDK.StopConnectPlay((str) =>
        {

        });
        LeBooSDK.UnbindDestory();
    }
    public void UnbindDestory()
    {
        LeBooSDK.UnbindDestory();
    }
    public void ControlProgress(int Endatime)
    {
        LeBooSDK.ControlProgress(Endatime);
    }
    public void OnVedioStateCallBack(System.Action<string> action)
    {
        // Writes the same ActionError field as ActionError(), so whichever of the two runs last
        // keeps its handler.
        LeBooSDK.ActionError = action;
    }
    public void OnSystemCallbackTitle(System.Action<string> action)
    {
        LeBooSDK.ActionConecct = action;
    }
}
