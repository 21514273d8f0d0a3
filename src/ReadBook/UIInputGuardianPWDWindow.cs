/*
 * A four-slot passcode pad that checks the entered code against a value stored in PlayerPrefs
 * under the student's ID. Digit buttons fill the slots left to right, the Wrong button clears the
 * last filled slot, and PwdIndex is the single cursor all three handlers share. OK only acts once
 * all four slots are full: a match closes the window, stores "True" under "toggle_Guardian" and
 * hides UIGuardianTimeWindow, while a mismatch shows an error title and resets the pad. Back
 * closes the window and asks the setup main window, if open, to reopen its guardian view.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    class UIInputGuardianPWDWindow : WWindow
    {
        public const string PrefabName = "Canvas_SetGuardianPWD";
        /// <summary>
        /// Slot cursor running from 1 to 5: a value n from 1 to 4 means slot n is filled next, and
        /// 5 means all four are full.
        /// </summary>
        uint PwdIndex;
        Text Pwd1, Pwd2, Pwd3, Pwd4;
        Transform PwdDoesNotMatch;

        Button[] buttons;
        Button Button_Wrong,Button_OK,Button_Back;



        protected override void InitUI()
        {
            base.InitUI();
            PwdIndex = 1;
            Pwd1 = transform.Find("Pwd_Parent/1").GetChild(0).GetComponent<Text>();
            Pwd2 = transform.Find("Pwd_Parent/2").GetChild(0).GetComponent<Text>();
            Pwd3 = transform.Find("Pwd_Parent/3").GetChild(0).GetComponent<Text>();
            Pwd4 = transform.Find("Pwd_Parent/4").GetChild(0).GetComponent<Text>();
            // The title text also serves as the mismatch message, so it is reset to the prompt
            // every time the UI is built.
            PwdDoesNotMatch = transform.Find("text_Title");
            PwdDoesNotMatch.GetComponent<Text>().text = "请输入密码";
            // The first ten children of keyBoard_Parent are taken as the digit keys, so the Wrong
            // and OK children must come after them in the hierarchy.
            buttons = new Button[10];
            Transform buttonParent = transform.Find("keyBoard_Parent");
            for (int i = 0; i < buttons.Length; i++)
            {
                Transform trans = buttonParent.GetChild(i);
                buttons[i] = trans.GetComponent<Button>();
                // Each key's GameObject name is what gets typed, so the children must be named
                // with the digit they stand for. `trans` is declared inside the loop body, so each
                // closure captures its own key.
                buttons[i].onClick.AddListener(()=> { OnButtonsClick(trans); });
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
            ToBack();
            UISetUpMainWindow SetUpMainWindow = TSingleton<UIManager>.Singleton
                .GetWindow<UISetUpMainWindow>(UIWindowType.UI_SETUP_MAIN_WINDOW);
            if (SetUpMainWindow != null)
            {
                SetUpMainWindow.OpenGuardian();
            }
        }
        /// <summary>
        /// Writes into the slot the cursor points at and advances it. Once the cursor is at 5,
        /// further presses are ignored. For example, pressing keys 3 then 7 gives Pwd1 "3", Pwd2
        /// "7" and PwdIndex 3.
        /// </summary>
        void OnButtonsClick(Transform button)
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
        }

        /// <summary>
        /// Backspace: clears the slot just before the cursor and steps back. It does nothing when
        /// the cursor is at 1. From the example above, it clears Pwd2 and leaves PwdIndex at 2.
        /// </summary>
        void OnWrongClick()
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
        }

        void OnOKClick()
        {
            if (PwdIndex == 5)
            {
                string Pwd = Pwd1.text + Pwd2.text + Pwd3.text + Pwd4.text;
                // The four slot texts are joined in order, so "3","7","0","1" is compared as
                // "3701".
                if (Pwd != UnityEngine.PlayerPrefs.GetString(GameDataManager.Instance.GetDefsData().StudentID))
                {
                    PwdDoesNotMatch.GetComponent<Text>().text = "输入错误，请重新输入";
                    Pwd1.text = "";
                    Pwd2.text = "";
                    Pwd3.text = "";
                    Pwd4.text = "";
                    // All slots and the cursor are reset, so the next attempt starts from the
                    // first slot.
                    PwdIndex = 1;
                    return;

                }
                else
                {
                    ToBack();
                    Toast.Show("关闭成功！");
                    UnityEngine.PlayerPrefs.SetString("toggle_Guardian", "True");
                    TSingleton<UIManager>.Singleton.HideWindows<UIGuardianTimeWindow>(true);


                }
            }
        }


    }
}
