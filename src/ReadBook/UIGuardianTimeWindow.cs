/*
 * Covers the screen with a four-digit PIN lock after a period of use. SetScale(0) shrinks every
 * child to zero to hide the lock, and SetScale(1) brings it back. AfterShow picks the mode from
 * the clock hour, and Update counts whole seconds, showing the lock at 7200 seconds (two hours).
 * Digits typed on the pad fill four slots in order, and the delete key empties them from the end.
 * OK compares the slots with the stored PIN; a match hides the lock and restarts the two-hour
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ReadBook
{
    //时间限制UI
    public class UIGuardianTimeWindow : SolreLor.WWindow, SolreLor.IUpdateInterface
    {
        /// <summary>
        /// Next slot to fill, from 1 to 4. The value 5 means all four digits are in, and it is the
        /// only state in which OK acts.
        /// </summary>
        private uint PwdIndex;
        private Text Pwd1;
        private Text Pwd2;
        private Text Pwd3;
        private Text Pwd4;
        /// <summary>
        /// Title text, reused for status messages such as the mismatch notice and the guardian-time
        /// notice.
        /// </summary>
        private Transform PwdDoesNotMatch;
        private Button[] buttons;
        private Button Button_Wrong;
        private Button Button_OK;
        /// <summary>
        /// Only the value 1 makes AfterShow show the lock at once outside the daytime hours.
        /// </summary>
        public int isStartIndex;

        protected override void InitUI()
        {
            base.InitUI();
            PwdIndex = 1;
            Pwd1 = transform.Find("Pwd_Parent/1").GetChild(0).GetComponent<Text>();
            Pwd2 = transform.Find("Pwd_Parent/2").GetChild(0).GetComponent<Text>();
            Pwd3 = transform.Find("Pwd_Parent/3").GetChild(0).GetComponent<Text>();
            Pwd4 = transform.Find("Pwd_Parent/4").GetChild(0).GetComponent<Text>();
            PwdDoesNotMatch = transform.Find("text_Title");
            PwdDoesNotMatch.GetComponent<Text>().text = "今日已学习2个小时了";
            buttons = new Button[10];
            Transform keyBoard_Parent = transform.Find("keyBoard_Parent");
            // The first ten children of keyBoard_Parent are taken as the digit keys, and each
            // key's object name is what gets typed. trans is declared inside the loop, so each
            // listener captures its own key.
            for (int i = 0; i < buttons.Length; i++)
            {
                Transform trans = keyBoard_Parent.GetChild(i);
                buttons[i] = trans.GetComponent<Button>();
                buttons[i].onClick.AddListener(delegate { OnButtonsClick(trans); });
            }
            Button_Wrong = transform.Find("keyBoard_Parent/Wrong").GetComponent<Button>();
            Button_Wrong.onClick.AddListener(OnWrongClick);
            Button_OK = transform.Find("keyBoard_Parent/OK").GetComponent<Button>();
            Button_OK.onClick.AddListener(OnOKClick);
            //关闭时间界面的返回按钮
            transform.Find("top/btn_Back").gameObject.SetActive(false);

        }
        protected override void AfterShow()
        {
            base.AfterShow();
            // Hours 6 through 21 count as daytime, so the check fails only from midnight to 05:59
            // and from 22:00 on.
            if (DateTime.Now.Hour > 5 && DateTime.Now.Hour < 22)
            {

                // isBool is set but timeLong is left as it was, so a later show continues the
                // earlier count.
                isBool = true;
                SetScale(0);
            }
            else if (isStartIndex == 1)
            {
                PwdDoesNotMatch.GetComponent<Text>().text = "现在是家长监护时间";
                isBool = false;
                SetScale(1);

            }
            else
            {
                isBool = true;

                SetScale(0);
            }


        }

        /// <summary>
        /// Fraction of a second not yet counted.
        /// </summary>
        private float deltime;
        /// <summary>
        /// Whole seconds counted since the count last started.
        /// </summary>
        private float timeLong;
        /// <summary>
        /// True while counting; cleared when the lock is shown, so counting stops until a correct
        /// PIN.
        /// </summary>
        private bool isBool;

        public void Update()
        {
            if (isBool)
            {
                deltime += Time.deltaTime;
                if (deltime >= 1)
                {
                    timeLong++;
                    // Subtracting one instead of zeroing keeps the leftover fraction, e.g. 1.2
                    // leaves 0.2.
                    deltime--;
                    // 7200 seconds is two hours.
                    if (timeLong >= 7200)
                    {
                        isBool = false;
                        SetScale(1);
                    }

                }
            }
        }

        protected override void OnDestroy()
        {

        }

        /// <summary>
        /// Writes the pressed key's name into the next empty slot; once PwdIndex is 5, further
        /// presses are ignored.
        /// </summary>
        private void OnButtonsClick(Transform button)
        {
            if (PwdIndex == 1)
            {
                Pwd1.text = button.name;
                PwdIndex++;
                return;
            }
            if (PwdIndex == 2)
            {
                Pwd2.text = button.name;
                PwdIndex++;
                return;
            }
            if (PwdIndex == 3)
            {
                Pwd3.text = button.name;
                PwdIndex++;
                return;
            }
            if (PwdIndex == 4)
            {
                Pwd4.text = button.name;
                PwdIndex++;
                return;
            }
        }
        /// <summary>
        /// Clears slot PwdIndex-1, the last filled one, and steps back. At PwdIndex 1 no slot is
        /// filled, so nothing happens.
        /// </summary>
        private void OnWrongClick()
        {
            if (PwdIndex == 5)
            {
                Pwd4.text = "";
                PwdIndex--;
                return;
            }
            if (PwdIndex == 4)
            {
                Pwd3.text = "";
                PwdIndex--;
                return;
            }
            if (PwdIndex == 3)
            {
                Pwd2.text = "";
                PwdIndex--;
                return;
            }
            if (PwdIndex == 2)
            {
                Pwd1.text = "";
                PwdIndex--;
            }
        }
        /// <summary>
        /// Acts only after all four digits are entered; the code is compared as a four-character
        /// string with the PIN stored under the student ID.
        /// </summary>
        private void OnOKClick()
        {
            if (PwdIndex == 5)
            {
                if ((Pwd1.text + Pwd2.text + Pwd3.text + Pwd4.text) != PlayerPrefs.GetString(GameDataManager.Instance.GetDefsData().StudentID))
                {
                    // On a mismatch, all slots clear and the lock stays up.
                    PwdDoesNotMatch.GetComponent<Text>().text = "输入错误，请重新输入";
                    Pwd1.text = "";
                    Pwd2.text = "";
                    Pwd3.text = "";
                    Pwd4.text = "";
                    PwdIndex = 1;
                }
                else
                {
                    PwdDoesNotMatch.GetComponent<Text>().text = "今日已学习2个小时了";
                    Pwd1.text = "";
                    Pwd2.text = "";
                    Pwd3.text = "";
                    Pwd4.text = "";
                    PwdIndex = 1;
                    // On a match, the lock is hidden and both timer fields are zeroed, giving a
                    // fresh two hours.
                    SetScale(0);
                    timeLong = 0;
                    deltime = 0;
                    isBool = true;
                }
            }
        }

        /// <summary>
        /// Scaling each direct child to 0 hides the window's content without deactivating any
        /// object; 1 restores normal size.
        /// </summary>
        private void SetScale(int index)//控制ui
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localScale = new Vector3(index, index, index);
            }
        }
    }
}
