/*
 * Collects a four-character guardian code twice from an on-screen keypad and saves it once both
 * entries match. InitUI wires ten keypad buttons whose object names become the characters, plus
 * delete, confirm and back buttons. OnButtonsClick fills the four slots in order and OnWrongClick
 * clears them in reverse, both driven by PwdIndex. OnOKClick only acts once all four slots are
 * filled: the first pass holds the entry and asks again, and the second pass either restarts both
 * passes or saves the code, opens the guardian time window and closes.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    class UISetGuardianPWDWindow : WWindow
    {
        public const string PrefabName = "Canvas_SetGuardianPWD";

        /// <summary>
        /// Slot the next key press fills, from 1 to 4; the value 5 means all four slots hold a
        /// character. Four presses starting from 1 leave it at 5.
        /// </summary>
        private uint PwdIndex;
        /// <summary>
        /// Which pass is being entered: 1 for the first entry, 2 for the confirmation entry.
        /// </summary>
        private uint PwdFrequency;
        /// <summary>
        /// Concatenation of the four slot texts from the first pass; the second pass is compared
        /// against it.
        /// </summary>
        private string FirstPwd;
        private Text Pwd1;
        private Text Pwd2;
        private Text Pwd3;
        private Text Pwd4; 
        /// <summary>
        /// Prompt panel whose first child's Text shows the re-entry or mismatch message.
        /// </summary>
        private Transform PwdDoesNotMatch;
        private Button[] buttons;
        private Button Button_Wrong;
        private Button Button_OK;
        private Button Button_Back;

        protected override void InitUI()
        {
            base.InitUI();
            PwdIndex = 1;
            PwdFrequency = 1;

            Pwd1 = transform.Find("Pwd_Parent/1").GetChild(0).GetComponent<Text>();
            Pwd2 = transform.Find("Pwd_Parent/2").GetChild(0).GetComponent<Text>();
            Pwd3 = transform.Find("Pwd_Parent/3").GetChild(0).GetComponent<Text>();
            Pwd4 = transform.Find("Pwd_Parent/4").GetChild(0).GetComponent<Text>();
            PwdDoesNotMatch = transform.Find("ReInput");

            // Only the first ten children of keyBoard_Parent are wired as character keys, so the
            // keys must come before Wrong and OK in child order, or those would also be treated as
            // keys.
            buttons = new Button[10];
            Transform parent = transform.Find("keyBoard_Parent");


            for (int i = 0; i < buttons.Length; i++)
            {
                Transform trans = parent.GetChild(i);
                buttons[i] = trans.GetComponent<Button>();
                // trans is declared inside the loop body, so each listener captures its own key's
                // transform rather than the last one.
                buttons[i].onClick.AddListener(() =>
                {
                    OnButtonsClick(trans);
                });
            }


            Button_Wrong = transform.Find("keyBoard_Parent/Wrong").GetComponent<Button>();
            Button_Wrong.onClick.AddListener(OnWrongClick);
            Button_OK = transform.Find("keyBoard_Parent/OK").GetComponent<Button>();
            Button_OK.onClick.AddListener(OnOKClick);
            Button_Back = transform.Find("top/btn_Back").GetComponent<Button>();
            Button_Back.onClick.AddListener(OnBackClick);
        }

        void OnBackClick()
        {
            // The setup window is only notified if it is currently open; otherwise closing needs
            // no other step.
            ToBack();
            UISetUpMainWindow upWindow = TSingleton<UIManager>.Singleton.GetWindow<UISetUpMainWindow>(UIWindowType.UI_SETUP_MAIN_WINDOW);
            if (upWindow != null)
                upWindow.OnGuardianCloseClick();

        }

        /// <summary>
        /// Writes the pressed key's object name into the slot PwdIndex points at and advances the
        /// index; at 5, extra presses are ignored until a slot is cleared.
        /// </summary>
        void OnButtonsClick (Transform button)
        {
            if (PwdIndex == 1)
            {
                Pwd1.text = button.name;
                PwdIndex++;
            }
            else if (PwdIndex == 2)
            {
                Pwd2.text = button.name;
                PwdIndex++;
            }
            else if (PwdIndex == 3)
            {
                Pwd3.text = button.name;
                PwdIndex++;
            }
            else if (PwdIndex == 4)
            {
                Pwd4.text = button.name;
                PwdIndex++;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Clears the most recently filled slot and steps PwdIndex back one; at 1 there is nothing
        /// to clear.
        /// </summary>
        void OnWrongClick ()
        {
            if (PwdIndex == 5)
            {
                Pwd4.text = "";
                PwdIndex--;
            }
            else if (PwdIndex == 4)
            {
                Pwd3.text = "";
                PwdIndex--;
            }
            else if (PwdIndex == 3)
            {
                Pwd2.text = "";
                PwdIndex--;
            }
            else if (PwdIndex == 2)
            {
                Pwd1.text = "";
                PwdIndex--;
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Pressing OK with fewer than four slots filled (PwdIndex below 5) matches neither branch
        /// and does nothing.
        /// </summary>
        void OnOKClick ()
        {
            if (PwdFrequency == 1 && PwdIndex == 5)
            {
                // The first entry is held in memory until it is confirmed. The second entry is
                // compared against that held value.
                FirstPwd = Pwd1.text + Pwd2.text + Pwd3.text + Pwd4.text;
                Pwd1.text = "";
                Pwd2.text = "";
                Pwd3.text = "";
                Pwd4.text = "";
                PwdDoesNotMatch.gameObject.SetActive(true);
                PwdDoesNotMatch.GetChild(0).GetComponent<Text>().text = "再次输入密码";
                PwdIndex = 1;
                PwdFrequency = 2;
            }
            else if (PwdFrequency == 2 && PwdIndex == 5)
            {
                // On a mismatch, both entries start over. The held first entry stays until the
                // next first entry overwrites it.
                if (Pwd1.text + Pwd2.text + Pwd3.text + Pwd4.text != FirstPwd)
                {
                    PwdDoesNotMatch.GetChild(0).GetComponent<Text>().text = "两次输入不一致，请重新输入";
                    Pwd1.text = "";
                    Pwd2.text = "";
                    Pwd3.text = "";
                    Pwd4.text = "";
                    PwdIndex = 1;
                    PwdFrequency = 1;
                }
                else
                {
                    // The code is stored under the student ID as the key, so each student on the
                    // device has a separate entry.
                    PlayerPrefs.SetString(GameDataManager.Instance.GetDefsData().StudentID, FirstPwd);
                    Toast.Show("设置成功！");

                    PlayerPrefs.SetString("toggle_Guardian", "False");

                    TSingleton<UIManager>.Singleton.ShowWindow<UIGuardianTimeWindow>(UIWindowType.UI_GUARDIAN_TIME_WINDOW);


                    ToBack();

                }
            }
        }
    }
}
