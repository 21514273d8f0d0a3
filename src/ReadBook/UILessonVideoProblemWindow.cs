/*
 * Shows one multiple-choice question and reacts to the student's pick. UpdateUI stores the calling
 * video window and the question. SetTi then writes the title, fills up to four option buttons,
 * shows as many buttons as there are options, and keeps the id of the correct option. A click
 * turns the button's name into an index into the option list and compares that option's Id with
 * the kept answer id. It then shows a right or wrong marker and a copy of the matching animation.
 * A coroutine waits one second, sends the video player a play message and the lesson video window
 * a reset message, and closes this window with ToBack.
 */
using SolreLor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    class UILessonVideoProblemWindow : WWindow
    {
        public const string PrefabName = "Canvas_Lesson_VideoProblem";

        private Text TiText;
        private Button A;
        private Button B;
        private Button C;
        private Button D;
        private GameObject OKAnim;
        private GameObject NoAnim;
        public UILessonVideoWindow _Lesson_Video;
        public Questions SetQuestions;
        private List<Options> oplist;
        /// <summary>
        /// Id of the correct option, kept as text and parsed with int.Parse on every click.
        /// </summary>
        private string CurrOkAnswer;
        /// <summary>
        /// Index of the clicked button into oplist: A is 0, B is 1, C is 2 and D is 3.
        /// </summary>
        private int CurrSelectAnswer;
        protected override void InitUI()
        {
            base.InitUI();

            // Every path is relative to this window's transform, so the prefab must keep these
            // child names. Each button passes itself to OnTiClick, so one handler serves all four.
            TiText = transform.Find("Problem/TiBack/Text").GetComponent<Text>();
            A = transform.Find("Problem/TiBack/A").GetComponent<Button>();
            A.onClick.AddListener(() => OnTiClick(A));
            B = transform.Find("Problem/TiBack/B").GetComponent<Button>();
            B.onClick.AddListener(() => OnTiClick(B));
            C = transform.Find("Problem/TiBack/C").GetComponent<Button>();
            C.onClick.AddListener(() => OnTiClick(C));
            D = transform.Find("Problem/TiBack/D").GetComponent<Button>();
            D.onClick.AddListener(() => OnTiClick(D));
            // Both animations are templates that are copied with RPrefab for each answer rather
            // than shown directly.
            OKAnim = transform.Find("AnimOK").gameObject;
            NoAnim = transform.Find("AnimNO").gameObject;
            A.transform.Find("Text").GetComponent<Text>();
            B.transform.Find("Text").GetComponent<Text>();
            C.transform.Find("Text").GetComponent<Text>();
            D.transform.Find("Text").GetComponent<Text>();
        }

        /// <summary>
        /// 更新UI
        /// </summary>
        public void UpdateUI(UILessonVideoWindow lesson_Video, Questions setQuestions)
        {
            _Lesson_Video = lesson_Video;
            SetQuestions = setQuestions;
            SetTi(SetQuestions);
        }
        /// <summary>
        /// 题点击事件
        /// </summary>
        /// <param name="button"></param>
        private void OnTiClick(Button button)
        {
            // The match is on the GameObject name, so the four buttons must be named A to D. A
            // name that matches none of them leaves CurrSelectAnswer at its previous value.
            if (button.name == "A")
            {
                CurrSelectAnswer = 0;
            }
            else if (button.name == "B")
            {
                CurrSelectAnswer = 1;
            }
            else if (button.name == "C")
            {
                CurrSelectAnswer = 2;
            }
            else if (button.name == "D")
            {
                CurrSelectAnswer = 3;
            }
            // Example: clicking C when oplist[2].Id is 57 and CurrOkAnswer is "57" counts as
            // correct. CurrOkAnswer must hold digits, because int.Parse throws on null or other
            // text, and the index must be below oplist.Count.
            if (oplist[CurrSelectAnswer].Id == int.Parse(CurrOkAnswer))
            {
                button.transform.Find("Ok").gameObject.SetActive(true);
                TSingleton<RPrefab>.Singleton.Instantiate(OKAnim, transform, "").SetActive(true);
                MethodManager.Singleton.DoCoroutine(ITiOKFun(gameObject));
            }
            else
            {
                GameObject tran = button.transform.Find("No").gameObject;
                tran.SetActive(true);
                GameObject child_tran = TSingleton<RPrefab>.Singleton.Instantiate(NoAnim, transform, "");
                child_tran.SetActive(true);
                // The wrong-answer coroutine receives the button's "No" marker so that it can hide
                // the marker again after the delay.
                MethodManager.Singleton.DoCoroutine(ITiNOFun(child_tran, tran));
            }
        }
        /// <summary>
        /// 题回答正确动画
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private IEnumerator ITiOKFun(GameObject obj)
        {
            // The one-second pause lets the answer animation play before the video resumes and the
            // window closes.
            yield return new WaitForSeconds(1f);
            UIManager.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PLAY_VIDEO, null);
            UIManager.Singleton.SendMsg(UIWindowType.UI_LESSON_VIDEO_WINDOW, UIWindowType.KEY_REST_QUESTION, null);
            ToBack();
        }
        /// <summary>
        /// 题回答错误动画
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        private IEnumerator ITiNOFun(GameObject obj, GameObject tran)
        {
            // A wrong answer ends the same way as a right one, resuming the video and closing the
            // window. The only extra step is resetting the marker.
            yield return new WaitForSeconds(1f);
            tran.SetActive(false);
            UIManager.Singleton.SendMsg(UIWindowType.UI_VIDEO_PLAYER_WINDOW, UIWindowType.KEY_PLAY_VIDEO, null);
            UIManager.Singleton.SendMsg(UIWindowType.UI_LESSON_VIDEO_WINDOW, UIWindowType.KEY_REST_QUESTION, null);
            ToBack();
        }
        /// <summary>
        /// 题数据
        /// </summary>
        /// <param name="questions"></param>
        private void SetTi(Questions questions)
        {
            // oplist keeps a reference to the question's own option list, which OnTiClick indexes
            // later.
            TiText.text = questions.Title;
            List<string> optionstr = new List<string>();
            oplist = questions.options;
            LogUtils.Log("题类型：" + questions.Dimension);
            for (int i = 0; i < oplist.Count; i++)
            {
                optionstr.Add(oplist[i].Content);
                LogUtils.Log("答案编号：" + oplist[i].Id.ToString());
            }
            // Options after the fourth have no button and are not shown.
            for (int i = 0; i < optionstr.Count; i++)
            {
                if (i == 0)
                {
                    A.transform.Find("Text").GetComponent<Text>().text = optionstr[i];
                }
                if (i == 1)
                {
                    B.transform.Find("Text").GetComponent<Text>().text = optionstr[i];
                }
                if (i == 2)
                {
                    C.transform.Find("Text").GetComponent<Text>().text = optionstr[i];
                }
                if (i == 3)
                {
                    D.transform.Find("Text").GetComponent<Text>().text = optionstr[i];
                }
            }

            // Option counts other than 2, 3 or 4 leave every button's visibility as it was before.
            if (optionstr.Count == 2)
            {
                A.gameObject.SetActive(true);
                B.gameObject.SetActive(true);
                C.gameObject.SetActive(false);
                D.gameObject.SetActive(false);
            }

            if (optionstr.Count == 3)
            {
                A.gameObject.SetActive(true);
                B.gameObject.SetActive(true);
                C.gameObject.SetActive(true);
                D.gameObject.SetActive(false);
            }

            if (optionstr.Count == 4)
            {
                A.gameObject.SetActive(true);
                B.gameObject.SetActive(true);
                C.gameObject.SetActive(true);
                D.gameObject.SetActive(true);
            }
            LogUtils.Log("选项个数" + optionstr.Count.ToString());
            // When a question lists several answers, each one overwrites CurrOkAnswer, so only the
            // last answer's option id is judged correct. With no answers, the previous value
            // stays.
            for (int i = 0; i < questions.answer.Count; i++)
            {
                CurrOkAnswer = questions.answer[i].YD_OptionsId;
                LogUtils.Log("正确答案个数及ID:" + CurrOkAnswer);
            }
        }
    }

}
