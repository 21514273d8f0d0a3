// Stands in for the phone's status bar control on the "SDK_Orientation" object: it only remembers whether the bar is shown.
using UnityEngine;

public class SDK_Orientation : MonoBehaviour
{
    bool mBarShown = true;

    public void ShowBar()
    {
        mBarShown = true;
    }

    public void HideBar()
    {
        mBarShown = false;
    }
}
