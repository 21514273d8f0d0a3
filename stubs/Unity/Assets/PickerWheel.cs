// Stands in for the Tobji PickerWheel asset: a wheel of choices that shows the one it stops at in its label
// child "Text". Nothing scrolls here: typing a value on the wheel (type PATH VALUE) stops it there. The
// prefabs that hold a wheel name it in Assets/Prefabs/NAME.txt.
using UnityEngine.UI;

namespace Tobji.PickerWheel
{
    public class PickerWheel : InputField
    {
        void Awake()
        {
            onValueChanged.AddListener(value => transform.Find("Text").GetComponent<Text>().text = value);
        }
    }
}
