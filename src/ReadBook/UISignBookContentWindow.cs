/*
 * A reading-log form for a book. AfterShow reads a SignBookContentParam from mParam, strips commas
 * from the grade and passes the basics to OnAFresh. OnAFresh labels the book and grade and
 * requests the student's saved reading position. That reply fills in the start page as the saved
 * page plus one. Submission validates the end page typed by the user, estimates words read from
 * the per-page word count, posts the entry and opens the share window with the totals.
 */
using System;
using SolreLor;
using LocalDataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// Data handed to this window through mParam. Book supplies the page and word counts as
    /// strings.
    /// </summary>
    public class SignBookContentParam
    {
        public string content;
        public string Gradge;
        public string bookID;
        public float progress;
        public MessageData.ReqMyBookInCourseJsonTypes.Book Book;
    }


    public class UISignBookContentWindow : WWindow
    {
        Transform CHeckBg;      //效果图

        float ScreenRatio;
        Text StartPageText; //开始阅读页数
        InputField endPage;  //最后阅读页数
        InputField InputFieldreadtime;
        InputField readbookFeel;

        string MyGradge;
        string FreeBookId;  //书本的ID号
        /// <summary>
        /// Parsed from the Book strings in AfterShow, and each one is 0 if its string does not
        /// parse.
        /// </summary>
        int PageNum;      //页数
        int PageWords;    //每页的字数
        int WordsNum;     //总字数
        int readNumber;     //总阅读字数
        string FengmianImageURL; //封面图的url

        float jindu;

        string StrGradge;



        protected override void InitUI()
        {
            base.InitUI();
            // Screen height divided by the height a 750x1334 layout would have at this screen
            // width. A 1080x2340 screen gives 2340 / 1920.96, about 1.22.
            ScreenRatio = Screen.height / (Screen.width / 750f * 1334f);
            CHeckBg = CanvasManager.FindGameObj<Transform>(transform, "CHeckBg");

            CanvasManager.FindGameObj<Button>(transform, "btn_backChechk").onClick.AddListener(OnChechk);
            CanvasManager.FindGameObj<Button>(transform, "checkbtn").onClick.AddListener(Submission);
            StartPageText = CanvasManager.FindGameObj<Text>(transform, "StartPageText");
            endPage = CanvasManager.FindGameObj<InputField>(transform, "endPage");
            readbookFeel = CanvasManager.FindGameObj<InputField>(transform, "readbookFeel");
            InputFieldreadtime = CanvasManager.FindGameObj<InputField>(transform, "InputFieldreadtime");
        }

        /// <summary>
        ///  打开窗体之前的 赋值操作
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            SignBookContentParam ContentParam = mParam as SignBookContentParam;
            if (ContentParam == null)
            {
                LogUtils.LogError("contentParam is null");
                return;
            }
            string Gradge = ContentParam.Gradge;

            // Commas are removed so a grade like "1,2" is shown and sent as "12".
            if (Gradge.Contains(","))
            {
                StrGradge = Gradge.Replace(",","");
            }
            else
            {
                StrGradge = Gradge;

            }

            OnAFresh(ContentParam.content, StrGradge, ContentParam.bookID, ContentParam.progress);

            int.TryParse(ContentParam.Book.PageNum, out PageNum);
            int.TryParse(ContentParam.Book.PageWords, out PageWords);
            int.TryParse(ContentParam.Book.WordsNum, out WordsNum);
            FengmianImageURL = ContentParam.Book.FengMianImg;

        }


        public void OnAFresh(string content, string Gradge, string bookID, float progress)
        {
            FreeBookId = bookID;
            MyGradge = Gradge;
            jindu = progress;
            LogUtils.Log("学习进度" + jindu.ToString());

            CanvasManager.FindGameObj<Text>(transform, "LabelBookName").text = content;
            Text Labelgrade = CanvasManager.FindGameObj<Text>(transform, "LabelStudentGradge");
            // An empty grade is labelled with a fixed placeholder instead of a number.
            if (Gradge == "")
            {
                Labelgrade.text = "NAN年级";
            }
            else
            {
                Labelgrade.text = Gradge + "年级";
            }

            // The reply sets the start page in OnGetShareBook. Until it arrives, StartPageText
            // keeps its prefab text.
            ResManager.Instance.SendURLData(URLS.URL_GetShareBook, "FreeBookId=" + bookID + "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID, OnGetShareBook, true);



        }

        private void OnGetShareBook(string data)
        {

            if (data == null)
            {

                return;

            }

            JObject jobj = (JObject)JsonConvert.DeserializeObject(data);

            // Assumes the "data" array has at least one entry with a NowPage field.
            LogUtils.Log("返回数据" + jobj["data"][0]["NowPage"].ToString());


            if (!jobj["data"][0]["NowPage"].ToString().Equals(""))
            {

                // Reading resumes on the page after the saved one, so a saved page 10 shows 11.
                StartPageText.text = (int.Parse(jobj["data"][0]["NowPage"].ToString()) + 1).ToString();


            }




        }



        /// <summary>
        /// Shows a one-button dialog with a title, the message and a confirm label. Confirming only
        /// logs the message.
        /// </summary>
        void SetAlertStr(string str)
        {
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (DIALOG_BOTTON_TYPE type, object[] param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    LogUtils.Log(str);
                }
            }, new string[] { "系统提示", str, "确定" });
        }


        void Submission()
        {
            if (endPage.text.Length > 0)
            {
                int endPageNumber;
                if (!int.TryParse(endPage.text, out endPageNumber))
                {
                    SetAlertStr("请输入数字");
                    return;
                }
                int StartPageNumber;
                if (!int.TryParse(StartPageText.text, out StartPageNumber))
                {
                    SetAlertStr("请输入数字");
                    return;
                }


                // The limit is a fixed 1000 pages, not the book's PageNum.
                if (endPageNumber > 1000)
                {
                    SetAlertStr("超出书本总页数！");
                    return;
                }


                // The end page must be strictly after the start page, and an equal page takes the
                // alert branch.
                if (endPageNumber - StartPageNumber > 0 )
                {

                    // This equals endPage × PageWords: start 11, end 20 and 300 words per page
                    // give 3300 + 2700 = 6000. The result is capped at WordsNum.
                    readNumber = StartPageNumber * PageWords + (endPageNumber - StartPageNumber) * PageWords;

                    if (readNumber > WordsNum)
                    {
                        readNumber = WordsNum;
                    }



                    // Only the feeling and reading time are URL-escaped. PageUrl is formatted from
                    // null, which string.Format writes as an empty string.
                    ResManager.Instance.SendURLData(URLS.URL_PostShareBook,
                 "BeginPage=" + StartPageText.text + "&EndPage=" + endPage.text + string.Format("&Feeling={0}&FreeBookId={1}&Grade={2}&PageUrl={3}",
                Uri.EscapeDataString(readbookFeel.text), FreeBookId, MyGradge, null) + "&ReadTime=" + Uri.EscapeDataString(InputFieldreadtime.text) + "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID, OnPostShareBook, true);




                    // The share window opens right after the post is sent, without waiting for
                    // OnPostShareBook.
                    TSingleton<UIManager>.Singleton.ShowWindow<UIShareSDKWindow>(UIWindowType.UI_SHARE_SDK_WINDOW, new ShareUrlContentParam()
                    {
                        name = UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName,
                        headingUrl = UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon,
                        Grade = MyGradge + "年级",
                        Readday = DateTime.TryParse(UserPrefs.Current(SystemPrefs.Current().lastUserId).GetTime, out DateTime regTime) ? (DateTime.Now - regTime).Days.ToString() : null,
                        bookurl = Utils.GetImageURL(FengmianImageURL),
                        Numbook = readNumber.ToString(),
                        Progess = ((jindu / 3)).ToString(),
                        ShareUrl = URLS.LEARNINGSHARING,
                        ShareContent = "每天进步一点点，稳步提升语文成绩!",
                        ShareType = false,//区分是书籍分享还是课程分享  true 课程类型  false 书籍类型
                        IndexBtn = (int)BOOK_SHARE.LEARNING_SHARE,

                    });

                }
                else
                {
                    SetAlertStr("阅读页数不能比开始阅读数小，请重新设置！");



                }
            }
            else
            {
                SetAlertStr("请输入最后阅读页数进行统计！");

            }
        }


        /// <summary>
        /// The post reply is only logged.
        /// </summary>
        private void OnPostShareBook(string data)
        {
            LogUtils.Log("返回数据PostShareBook：" + data);

        }



        void OnChechk()
        {
            ToBack();
        }



    }
}
