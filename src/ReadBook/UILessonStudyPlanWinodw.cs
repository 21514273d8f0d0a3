/*
 * Shows one course's study plan as a list of book rows. The user can expand a row to see its
 * lesson plan, step to the neighbouring course, or reorder rows and save the new order. AfterShow
 * passes a LessonBooksParam to ReadBookList, which stores the course ID, kind, purchase flag and
 * name-to-ID dictionary, builds rows through SendJsonData and then sets the neighbour buttons
 * through BibliographyEvent. Each row's hidden objID text holds its index in ObjMovemode.
 * Reordering needs ConfirmRevision first; row clicks then pick MoveObj, Reshuffle swaps rows and
 * refills bookIDList, and OnClickSaveEvent posts that list and leaves move mode.
 */
using SolreLor;
using MessageData;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    public class UILessonStudyPlanWinodw : WWindow
    {
        private Text upText;
        private Text downText;
        private Button upBtn;
        private Button downBtn;
        private Button ExitBtn;
        private Button UpMove;
        private Button downMove;
        private Text upbookID;
        private Text downbookID;
        private Text coursename;
        private Text text_content;
        private Transform btnMove;
        private Transform Bibliography;
        private Transform item_template;
        private Transform content;
        private Transform MoveObj;
        private Transform plan_scrollview_template;
        /// <summary>
        /// Maps each plan entry Id to its BookPlanName for the row expanded most recently;
        /// PlannedQuantityNew recreates it on every call.
        /// </summary>
        private Dictionary<string, string> dKeShiNames;
        private List<Transform> lClones;
        private List<ReqMyBookInCourseJsonTypes.Book> booklist;
        /// <summary>
        /// Book rows in display order; position i matches the row's objID text, and Reshuffle keeps
        /// the list, the objID texts and the sibling order in step.
        /// </summary>
        private List<GameObject> ObjMovemode;
        /// <summary>
        /// Book IDs in row order, refilled only by Reshuffle and joined into sendBookID on save.
        /// </summary>
        private List<int> bookIDList;
        /// <summary>
        /// Display name to ID for the courses the user can step between; BibliographyEvent uses its
        /// enumeration order to find neighbours.
        /// </summary>
        private Dictionary<string, int> dicbook;
        /// <summary>
        /// Course ID from the window parameter; it is written into every row's CourseId and sent
        /// with book-info requests, and stepping to a neighbour does not change it.
        /// </summary>
        private string lastSelectedCourseIDIndex;
        private string KindIndex;
        private string ISGOBuyIndex;
        private string bookTimer;
        /// <summary>
        /// True between confirming a revision and saving; only then does a row click select that
        /// row for moving.
        /// </summary>
        private bool isMove;
        /// <summary>
        /// Comma-joined bookIDList sent by save; cleared when the save response arrives.
        /// </summary>
        private string sendBookID;
        /// <summary>
        /// Looks up controls by child name and wires each listener once; the move buttons and
        /// btnMove start hidden, so reordering is offered only after ConfirmRevision.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            mCachGo = new List<GameObject>();
            // The up and down buttons each hold a btnname label and a hidden bookID text;
            // BibliographyEvent fills both, and the click handlers read the ID back.
            upBtn = CanvasManager.FindGameObj<Button>(transform, "Up");
            downBtn = CanvasManager.FindGameObj<Button>(transform, "down");
            upBtn.onClick.AddListener(OnClickUpEvent);
            downBtn.onClick.AddListener(OnClickDownEvent);
            upText = CanvasManager.FindGameObj<Text>(upBtn.transform, "btnname");
            downText = CanvasManager.FindGameObj<Text>(downBtn.transform, "btnname");
            upbookID = CanvasManager.FindGameObj<Text>(upBtn.transform, "bookID");
            downbookID = CanvasManager.FindGameObj<Text>(downBtn.transform, "bookID");
            bookIDList = new List<int>();

            CanvasManager.FindGameObj<Button>(transform, "RevisionPlan").onClick.AddListener(OnClickRevisionPlanEvent);
            CanvasManager.FindGameObj<Button>(transform, "Save").onClick.AddListener(OnClickSaveEvent);

            Bibliography = CanvasManager.FindGameObj<Transform>(transform, "Bibliography");
            btnMove = CanvasManager.FindGameObj<Transform>(transform, "BtnMoVE");
            btnMove.gameObject.SetActive(false);
            coursename = CanvasManager.FindGameObj<Text>(transform, "coursename");
            ExitBtn = CanvasManager.FindGameObj<Button>(transform, "btn_back");
            content = CanvasManager.FindGameObj<Transform>(transform, "Content");
            ExitBtn.onClick.AddListener(OnClickBack);

            UpMove = CanvasManager.FindGameObj<Button>(transform, "UpMove");
            downMove = CanvasManager.FindGameObj<Button>(transform, "downMove");
            downMove.gameObject.SetActive(false);
            UpMove.gameObject.SetActive(false);

            UpMove.onClick.AddListener(OnClickUpMove);
            downMove.onClick.AddListener(OnClickdownMove);
            MoveObj = null;
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            var booksParam = mParam as LessonBooksParam;
            // Without a LessonBooksParam the error is logged and no rows are built.
            if (booksParam == null)
            {
                LogUtils.LogError(" UILessonStudyPlanWinodw booksParam is null ");
                return;
            }
            ReadBookList(booksParam.ID, booksParam.Kind, booksParam.ISGOBuy, booksParam.BookDic, booksParam.Books);
        }

        private void ReadBookList(string ID, string Kind, string ISGOBuy, Dictionary<string, int> dic, List<ReqMyBookInCourseJsonTypes.Book> mBooks)
        {
            // Must be found before SendJsonData, which clones this template for every row; hiding
            // it keeps the template itself out of the list.
            item_template = CanvasManager.FindGameObj<Transform>(transform, "item_template");
            item_template.gameObject.SetActive(false);
            lastSelectedCourseIDIndex = ID;
            KindIndex = Kind;
            booklist = mBooks;
            if (dicbook == null)
            {
                dicbook = new Dictionary<string, int>();
            }
            LogUtils.Log("dic1 " + dic.Count + " " + dicbook.Count);
            dicbook.Clear();
            dicbook = dic;
            LogUtils.Log("dic2 " + dic.Count + " " + dicbook.Count);
            ISGOBuyIndex = ISGOBuy;
            SendJsonData(ID);
            // Both neighbour buttons are hidden here, before BibliographyEvent sets them.
            upBtn.gameObject.SetActive(false);
            downBtn.gameObject.SetActive(false);
            BibliographyEvent(ID);
        }

        //保存修改按钮
        private void OnClickSaveEvent()
        {
            // Leaves move mode and restores the normal view. Plan buttons come back with the
            // listener that RestOnClickBtn removed, starting at child 1 so the first child of
            // content is left alone.
            isMove = false;
            Bibliography.gameObject.SetActive(true);
            downMove.gameObject.SetActive(false);
            UpMove.gameObject.SetActive(false);
            btnMove.gameObject.SetActive(false);
            for (int i = 1; i < content.childCount; i++)
            {
                Button ClassPlanBtn = CanvasManager.FindGameObj<Button>(content.GetChild(i), "ClassPlanBtn");
                CanvasManager.FindGameObj<Transform>(content.GetChild(i), "bgTitle").gameObject.SetActive(true);
                ClassPlanBtn.gameObject.SetActive(true);
                ClassPlanBtn.onClick.AddListener(() => { ClassPlanBtnOnclick(ClassPlanBtn.transform.parent.parent.parent, ClassPlanBtn.transform); });
            }
            // The selected row goes back to grey text with its highlight hidden, matching the
            // unselected colours in ColorConversionObj.
            if (MoveObj != null)
            {
                CanvasManager.FindGameObj<Image>(MoveObj, "bgTitleSelete").gameObject.SetActive(false);
                CanvasManager.FindGameObj<Text>(MoveObj,"ClassTime").color = new Color32(102, 102, 102, 255);
                CanvasManager.FindGameObj<Text>(MoveObj,"CoursePeriod").color = new Color32(102, 102, 102, 255);
            }
            // Joins bookIDList with commas, e.g. [12, 7, 30] gives "12,7,30". Only Reshuffle fills
            // the list, so if no move was ever made nothing is added, and while sendBookID is null
            // no request is sent.
            int k = 0;
            foreach (int i in bookIDList)
            {
                k++;
                if (k == 1)
                {
                    sendBookID = i.ToString();
                }
                else
                {
                    sendBookID = sendBookID + "," + i.ToString();
                }
                LogUtils.Log("拼接字符串：" + sendBookID);
            }
            if (sendBookID != null)
            {
                // The response goes to SaveCourseBookSort, which refreshes the stored course data.
                ResManager.Instance.SendURLData(URLS.URL_SaveCourseBookSort, "CourseBookIdList=" + sendBookID + "&StudentId=" + GameDataManager.Instance.GetDefsData().StudentID, SaveCourseBookSort, true);//调用保存接口
            }
        }
        //阻止计划表增长
        private void RestOnClickBtn()
        {
            // Collapses every book row for move mode. Listeners are removed and the button hidden
            // so rows cannot expand, the toggle is reset to 查看 with idflag 0, the height goes back
            // to 268 and every child of bgTitle after the first is destroyed.
            for (int i = 1; i < content.childCount; i++)
            {
                Button ClassPlanBtn = CanvasManager.FindGameObj<Button>(content.GetChild(i), "ClassPlanBtn");
                ClassPlanBtn.onClick.RemoveAllListeners();
                ClassPlanBtn.gameObject.SetActive(false);
                CanvasManager.FindGameObj<Text>(ClassPlanBtn.transform, "btntext").text = "查看";
                CanvasManager.FindGameObj<Text>(ClassPlanBtn.transform, "idflag").text = 0.ToString();
                content.GetChild(i).GetComponent<RectTransform>().sizeDelta = new Vector2(content.GetChild(i).GetComponent<RectTransform>().sizeDelta.x, 268);
                content.GetChild(i).gameObject.transform.Find("bgTitle").gameObject.SetActive(true);
                for (int j = 1; j < content.GetChild(i).gameObject.transform.Find("bgTitle").childCount; j++)
                {
                    UnityEngine.Object.Destroy(content.GetChild(i).gameObject.transform.Find("bgTitle").GetChild(j).gameObject);
                }
            }
        }

        /// <summary>
        /// Expects data[0].WoDeKeCheng in the response; if that path is missing the lookup throws
        /// and sendBookID and MoveObj are not reset. Clearing them afterwards means the next save
        /// builds a fresh string and no row stays selected.
        /// </summary>
        private void SaveCourseBookSort(string json)
        {
            LogUtils.Log("返回课程JSon：" + json);
            var bookJsonData = JsonConvert.DeserializeObject(json) as Newtonsoft.Json.Linq.JObject;
            var courseDataJArray = bookJsonData["data"][0]["WoDeKeCheng"];
            var jarray = courseDataJArray as Newtonsoft.Json.Linq.JArray;
            GameDataManager.Instance.ReadMyCourseData(jarray);
            sendBookID = null;
            MoveObj = null;
        }

        #region 修改计划表
        //修改计划表
        private void OnClickRevisionPlanEvent()
        {
            // The revision starts only when the user picks the confirm button; the other choice
            // leaves the view unchanged.
            SolreLor.DialogBox.Show(SolreLor.DIALOG_BOTTON_TYPE.DOUBLE, delegate (SolreLor.DIALOG_BOTTON_TYPE type, object[] param)
             {
                 if (type == SolreLor.DIALOG_BOTTON_TYPE.CONFIRM)
                 {
                     ConfirmRevision();
                 }
             }, "提示", "修改课程计划会导致课程紊乱，请慎重修改！", "确定", "再想想");
        }
        //计划表修改
        private void ConfirmRevision()
        {
            // Rows are collapsed and their plan buttons disabled through RestOnClickBtn, so no row
            // can be expanded while rows are being moved.
            isMove = true;
            Bibliography.gameObject.SetActive(false);
            btnMove.gameObject.SetActive(true);
            RestOnClickBtn();
        }
        //下移课程
        private void OnClickdownMove()
        {
            // objID gives MoveObj's index in ObjMovemode; the last index has nothing below it, so
            // the click is ignored there.
            if (MoveObj != null)
            {
                int j = int.Parse(CanvasManager.FindGameObj<Text>(MoveObj, "objID").text);
                if (j != ObjMovemode.Count - 1)
                {
                    ChangePosition(j, j + 1);
                }
            }
        }
        //上移课程
        private void OnClickUpMove()
        {
            // Index 0 is already at the top, so only rows from index 1 swap with the row above.
            // MoveObj keeps pointing at the moved row, so repeated clicks keep moving the same
            // row.
            if (MoveObj != null)
            {
                int j = int.Parse(CanvasManager.FindGameObj<Text>(MoveObj, "objID").text);
                if (j != 0)
                {
                    ChangePosition(j, j - 1);
                }
            }
        }
        //选课计划表按钮事件
        private void ClassPlanBtnOnclick(Transform obj, Transform btn)
        {
            // The idflag text holds the row's open state. At 0 the row is collapsed, so the click
            // requests plan entries and then stores 1. Any other value collapses the row, removes
            // the entries after bgTitle's first child, restores height 268 and stores 0.
            int i = int.Parse(CanvasManager.FindGameObj<Text>(btn.transform, "idflag").text);
            if (i == 0)
            {
                CanvasManager.FindGameObj<Text>(btn, "btntext").text = "收起";
                // The plan is fetched for the BookID stored in the row passed as obj, which
                // callers take as the button's great-grandparent.
                PlannedQuantityNew(obj, CanvasManager.FindGameObj<Text>(obj.transform, "BookID").text, KindIndex, ISGOBuyIndex);
            }
            else
            {
                CanvasManager.FindGameObj<Text>(btn, "btntext").text = "查看";
                for (int j = 1; j < CanvasManager.FindGameObj<Transform>(obj, "bgTitle").childCount; j++)
                {
                    UnityEngine.Object.Destroy(CanvasManager.FindGameObj<Transform>(obj, "bgTitle").GetChild(j).gameObject);
                }
                obj.GetComponent<RectTransform>().sizeDelta = new Vector2(obj.GetComponent<RectTransform>().sizeDelta.x, 268);
                i = 0;
                CanvasManager.FindGameObj<Text>(btn.transform, "idflag").text = i.ToString();
                return;
            }
            i++;
            CanvasManager.FindGameObj<Text>(btn.transform, "idflag").text = i.ToString();
        }
        //书籍点击向上选择按钮
        private void OnClickUpEvent()
        {
            //清除上次生成物体
            for (int i = 1; i < content.childCount; i++)
            {
                // Children from index 1 on are destroyed and the first child of content is kept.
                // Destroy takes effect at the end of the frame, so content.childCount does not
                // shrink during the loop.
                UnityEngine.Object.Destroy(content.GetChild(i).gameObject);
            }
            // Rows are rebuilt for the course ID shown on the up button, then the neighbour
            // buttons are recomputed around that course; each row's CourseId text still receives
            // lastSelectedCourseIDIndex.
            SendJsonData(upbookID.text);
            BibliographyEvent(upbookID.text);
        }
        //书籍点击向下选择按钮
        private void OnClickDownEvent()
        {
            //清除上次生成物体
            for (int i = 1; i < content.childCount; i++)
            {
                UnityEngine.Object.Destroy(content.GetChild(i).gameObject);
            }
            // Same as the up button, but with the ID taken from the down button.
            SendJsonData(downbookID.text);
            BibliographyEvent(downbookID.text);
        }
        /// <summary>
        /// 参考书本按钮事件
        /// </summary>
        /// <param name="ID"></param>
        private void BibliographyEvent(string ID)
        {
            // Finds the entry whose ID value matches and shows its neighbours in enumeration
            // order. For example, {A:5, B:9, C:12} with ID "9" puts C/12 on the down button and
            // A/5 on the up button; with "5" the up button is hidden. If no value matches, both
            // buttons keep their current state.
            for (int i = 0; i < dicbook.Count; i++)
            {
                var item = dicbook.ElementAt(i);
                var itemKey = item.Value.ToString();
                if (ID == itemKey)
                {
                    //判断下是否有
                    if (i < dicbook.Count - 1)
                    {
                        downBtn.gameObject.SetActive(true);
                        #region 下Btn
                        var CommentBtn = dicbook.ElementAt(i + 1);
                        // The inner scan keeps the last entry whose value equals the neighbour's,
                        // so with duplicate IDs the label may come from a different key than the
                        // neighbour itself.
                        foreach (var iter in dicbook)
                        {
                            if (iter.Value.Equals(CommentBtn.Value))
                            {
                                downText.text = iter.Key;
                                downbookID.text = iter.Value.ToString();
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        downBtn.gameObject.SetActive(false);
                    }

                    //判断上是否有
                    if (i != 0 )
                    {
                        upBtn.gameObject.SetActive(true);
                        #region 上Btn
                        var CommentBtn = dicbook.ElementAt(i - 1);
                        foreach (var iter in dicbook)
                        {
                            if (iter.Value.Equals(CommentBtn.Value))
                            {
                                upText.text = iter.Key;
                                upbookID.text = iter.Value.ToString();
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        upBtn.gameObject.SetActive(false);
                        
                    }

                }
            }
        }
        //生成课程表
        private void SendJsonData(string IDIndex)
        {
            //小节计划移动使用
            if (ObjMovemode != null)
            {
                // Rows from the previous build are destroyed and the list emptied before new rows
                // are added, so ObjMovemode indices start at 0 for the current build.
                if (ObjMovemode.Count > 0)
                {
                    for (int i = 0; i < ObjMovemode.Count; i++)
                    {
                        UnityEngine.Object.Destroy(ObjMovemode[i]);
                    }
                }
            }
            if (ObjMovemode == null)
            {
                ObjMovemode = new List<GameObject>();
            }
            ObjMovemode.Clear();

            text_content = CanvasManager.FindGameObj<Text>(transform, "text_content");
            if (text_content != null)
            {
                // Only the course whose ID equals IDIndex is used; if none matches, no rows are
                // built and the description and course name stay as they were. When a course
                // matches, every book in MyKeChengBook gets a row.
                List<CourseData> data = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                List<ReqMyBookInCourseJsonTypes.Book> bookList = TSingleton<GameData>.Singleton.MyBooksInCourse.data.MyKeChengBook;
                for (int i = 0; i < data.Count; i++)
                {
                    if (data[i].ID == IDIndex)
                    {
                        text_content.text = data[i].JieShao;

                        var tryVideoIcon = data[i].TryVideoIcon;
                        var tryVideoUrl = data[i].TryVideoUrl;

						CanvasManager.FindGameObj<Text>(transform, "coursename").text = data [i].KeChengName;

                        for (int j = 0; j < bookList.Count; j++)
                        {
                            //复制出一个模板来
                            var go = TSingleton<RPrefab>.Singleton.Instantiate(item_template.gameObject, item_template.parent.transform);
                            var clone = go.transform;
                            clone.gameObject.SetActive(true);

                            Button ClassPlanBtn = CanvasManager.FindGameObj<Button>(clone, "ClassPlanBtn");
                            Text text_time = CanvasManager.FindGameObj<Text>(clone, "ClassTime");
                            Text text_bookname = CanvasManager.FindGameObj<Text>(clone, "CoursePeriod");
                            // The plan button passes its great-grandparent as the row root, so
                            // ClassPlanBtn must stay three levels below the clone.
                            ClassPlanBtn.GetComponent<Button>().onClick.AddListener(delegate () { ClassPlanBtnOnclick(ClassPlanBtn.transform.parent.parent.parent, ClassPlanBtn.transform); });
                            // The time text is filled only when both times are non-empty and both
                            // converted values are non-null; bookTimer is set even if a conversion
                            // returned null.
                            if (bookList[j].EndTime != "" && bookList[j].BeginTime != "")
                            {
                                string EndTime = Utils.TimeLateRoot(bookList[j].EndTime);
                                string BeginTime = Utils.TimeLateRoot(bookList[j].BeginTime);
                                if (BeginTime != null && EndTime != null)
                                {
                                    text_time.text = BeginTime + "-" + EndTime;
                                }
                                bookTimer = BeginTime + "-" + EndTime;
                            }

                            ObjMovemode.Add(clone.gameObject);
                            // The row's position j is stored here so the move buttons can find the
                            // row in ObjMovemode.
                            CanvasManager.FindGameObj<Text>(clone, "objID").text = j.ToString();
                            var id = bookList[j].ID;
                            CanvasManager.FindGameObj<Text>(clone, "BookID").text = id;
                            // CourseId records lastSelectedCourseIDIndex, not IDIndex.
                            CanvasManager.FindGameObj<Text>(clone, "CourseId").text = lastSelectedCourseIDIndex;
                            CanvasManager.FindGameObj<Text>(clone, "bookname").text = bookList[j].BookName;
                            RawImage bookcover = CanvasManager.FindGameObj<RawImage>(clone, "bookcover");

                            // The cover loads asynchronously; the callback writes into this row's
                            // RawImage, captured by the closure.
                            ResManager.Instance.LoadPicture(Utils.GetImageURL(bookList[j].FengMianImg), (string str, Texture2D SetSprite) =>
                            {
                                bookcover.texture = SetSprite;
                            });

                            clone.GetComponent<Button>().onClick.AddListener(
                                delegate ()
                                {
                                    OnClickSelectionEvent(clone);
                                });


                        }
                        // Stops at the first matching course, so rows are built only once per
                        // call.
                        break;
                    }
                }

            }
        }

        //单击选择课程按钮事件
        private void OnClickSelectionEvent(Transform obj)
        {
            // Outside move mode a row click does nothing. In move mode the clicked row becomes
            // MoveObj, every row with the same BookID is highlighted and the rest are set to
            // normal.
            if(isMove)
            {
                MoveObj = obj;
                downMove.gameObject.SetActive(true);
                UpMove.gameObject.SetActive(true);
                var id=CanvasManager.FindGameObj<Text>(obj, "BookID").text;
                for (int i=0;i< ObjMovemode.Count;i++)
                {
                    var id2=CanvasManager.FindGameObj<Text>(ObjMovemode[i].transform, "BookID").text;
                    if (id2== id)
                    {
                        ColorConversionObj(ObjMovemode[i].transform,true);
                    }
                    else
                    {
                        ColorConversionObj(ObjMovemode[i].transform, false);
                    }
                }
            }
        }
        /// <summary>
        /// True gives orange text with bgTitleSelete shown and bgTitle hidden; false restores grey
        /// text and the plain title.
        /// </summary>
        private void ColorConversionObj(Transform tr,bool colorFlag)
        {
            if (colorFlag)
            {
                CanvasManager.FindGameObj<Text>(tr, "ClassTime").color = new Color32(239, 115, 1, 255);
                CanvasManager.FindGameObj<Text>(tr, "CoursePeriod").color = new Color32(239, 115, 1, 255);
                CanvasManager.FindGameObj<Transform>(tr, "bgTitleSelete").gameObject.SetActive(true);
                CanvasManager.FindGameObj<Transform>(tr, "bgTitle").gameObject.SetActive(false);
            }
            else
            {
                CanvasManager.FindGameObj<Text>(tr, "ClassTime").color = new Color32(102, 102, 102, 255);
                CanvasManager.FindGameObj<Text>(tr, "CoursePeriod").color = new Color32(102, 102, 102, 255);
                CanvasManager.FindGameObj<Transform>(tr, "bgTitleSelete").gameObject.SetActive(false);
                CanvasManager.FindGameObj<Transform>(tr, "bgTitle").gameObject.SetActive(true);
            }
        }

        //创建数组,移动位置
        private void ChangePosition(int indexOne, int indexTwo)
        {
            // Swaps the two rows through Reshuffle, which also renumbers them and reorders them on
            // screen.
            Reshuffle(ObjMovemode, indexOne, indexTwo);
        }
        //交换物体，更改ID
        public void Reshuffle(List<GameObject> listtemp, int pos1, int pos2)
        {
            // Swaps the two entries, e.g. [A,B,C] with pos1 1 and pos2 0 becomes [B,A,C]; after
            // the loops below, B's objID is 0 and A's is 1.
            var a = listtemp[pos1];
            var b = listtemp[pos2];
            listtemp[pos1] = b;
            listtemp[pos2] = a;
            ObjMovemode = listtemp;
            bookIDList.Clear();
            for(int i=0;i< listtemp.Count;i++)
            {
                // Detaching every row and reattaching them in list order makes each one the last
                // sibling in turn, so the on-screen order follows the list. Children of the parent
                // that are not in the list stay in front.
                listtemp[i].gameObject.transform.SetParent(transform);
            }
            for (int i = 0; i < ObjMovemode.Count; i++)
            {
                ObjMovemode[i].gameObject.transform.SetParent(item_template.parent);
                // BookID must parse as an int here; bookIDList is rebuilt from scratch in the new
                // order for OnClickSaveEvent.
                bookIDList.Add(int.Parse(CanvasManager.FindGameObj<Text>(ObjMovemode[i].transform, "BookID").text));
                CanvasManager.FindGameObj<Text>(ObjMovemode[i].transform, "objID").text = i.ToString();
            }
        }
        /// <summary>
        /// 计划表（新）
        /// </summary>
        /// <param name="ID"></param>
        private void PlannedQuantityNew(Transform tr, string ID, string kind, string ISGOBuy)
        {
            // Both collections are recreated on each call, so they describe only the row expanded
            // most recently.
            lClones = new List<Transform>();
            dKeShiNames = new Dictionary<string, string>();
            plan_scrollview_template = CanvasManager.FindGameObj<Transform>(tr, "templatePlan");
            plan_scrollview_template.gameObject.SetActive(false);

            // The plan entries are built in the request callback, from the BookInfo data held in
            // GameData at that moment.
            CommonReqUtil.ReqBookInfoMsg(lastSelectedCourseIDIndex, ID, "dddd", delegate ()
            {
                LessonDetailParam lessonDetailParam = new LessonDetailParam();
                LogUtils.Log("courseId = " + lastSelectedCourseIDIndex);
                List<MessageData.BookInfo> MyKeChengBookInfo = TSingleton<GameData>.Singleton.BookInfo.data.MyKeChengBookInfo;
                // With no entries the row keeps its height, even though its button already reads
                // 收起.
                if (MyKeChengBookInfo.Count == 0)
                {
                    return;
                }

                // Each entry adds 50 to the row height, e.g. 268 with four entries becomes 468;
                // collapsing sets it back to 268.
                tr.GetComponent<RectTransform>().sizeDelta = new Vector2(tr.GetComponent<RectTransform>().sizeDelta.x,tr.GetComponent<RectTransform>().sizeDelta.y+50*MyKeChengBookInfo.Count);


                for (int i = 0; i < MyKeChengBookInfo.Count; i++)
                {
                    var go = TSingleton<RPrefab>.Singleton.Instantiate(plan_scrollview_template.gameObject, plan_scrollview_template.parent.transform);
                    var clone = go.transform;

                    clone.transform.SetParent(plan_scrollview_template.parent.transform);
                    clone.gameObject.SetActive(true);

                    Text text_lesson = CanvasManager.FindGameObj<Text>(clone, "text_lesson");//课程名

					string name = MyKeChengBookInfo[i].BookPlanName;
					// Entries are numbered from 1 in response order.
					text_lesson.text = "课次" + (i + 1) + ": " + name;
					// IsLock must be an integer string; 0 greys out the label.
					if (int.Parse(MyKeChengBookInfo[i].IsLock) == 0)
                    {
                        text_lesson.color = new Color32(153, 153, 153, 255);
                    }

                    lClones.Add(clone);

                    string key = MyKeChengBookInfo[i].Id;
                    // Add throws if two entries share an Id.
                    dKeShiNames.Add(key, name);

                }
            });
        }

        #endregion

        private void OnClickBack()
        {
            ToBack();
        }

        private List<GameObject> mCachGo = new List<GameObject>();
    }

}
