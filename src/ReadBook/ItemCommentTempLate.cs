/*
 * Shows one evaluation question as a nested list: a title row followed by one row per option, and
 * records the user's choice in the answer dictionary taken from GameData. InitItem flattens the
 * question into mDataClass, and OnGetItemByIndex builds each row and collects the option buttons
 * in dic. When the last row is built, OnBtnEvent counts correct options, colors every button and
 * wires its click. A click goes through OnClickSetting, which updates IsSelect, the comma-joined
 * selection and the wrong-pick count; JudgementEvent or Calculation then decide through
 * GetScoreStr whether the question's Tag score gets the full Score or 0.
 */
using SolreLor;
using SuperScrollView;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ReadBook
{
	//选项类的选项和文字
    public class QuesTionClasee
    {
        /// <summary>
        /// QUSTION rows fill only mQuestionCont; OPTION rows fill mOption, mCteont and
        /// mQuestionList.
        /// </summary>
        public OpentionType mOpentionType;
        public string mCteont;
        public string mQuestionCont;
        public MessageData.ReqEvaluationJsonTypes.Option mOption;
        public MessageData.ReqEvaluationJsonTypes.QuestionList mQuestionList;
    }
    public class ItemCommentTempLate : WObject
    {
        private UnityEngine.UI.Text mTextTitle;
        private VHScrollRect mVHScroll;
        private LoopListView2 mParentScroview;
        private List<MessageData.ReqEvaluationJsonTypes.Option> mOptions;
        private RectTransform mContent;
        private MessageData.ReqEvaluationJsonTypes.QuestionList mQuestionList;
        private Color mUpBGcolor;
        private Color mUpBGcolorText;
        /// <summary>
        /// Number of options whose IsRight is "1", counted in OnBtnEvent.
        /// </summary>
        private int RightIndex = 0;
        /// <summary>
        /// Number of correct options currently selected; compared with RightIndex to decide full
        /// marks.
        /// </summary>
        private int ContrastMark = 0;
        private List<QuesTionClasee> mDataClass = new List<QuesTionClasee>();
        /// <summary>
        /// Maps each option button to its row; filled as rows are built, and walked by OnBtnEvent
        /// and by single-choice clicks.
        /// </summary>
        Dictionary<UIButtonExtension, QuesTionClasee> dic = new Dictionary<UIButtonExtension, QuesTionClasee>();

        /// <summary>
        /// Answers keyed by question Id, taken from GameData's AnSwerSelect; each click writes this
        /// question's answer into it.
        /// </summary>
        private Dictionary<string, AnswerItemSelect> DicAnswer;

        protected override void InitUI()
        {
            base.InitUI();
            mTextTitle = transform.Find("ScrollView/Viewport/Content/CommentTempLate/top/text_Title").GetComponent<Text>();
            mVHScroll = transform.Find("ScrollView").GetComponent<VHScrollRect>();
            mParentScroview = transform.Find("ScrollView").GetComponent<LoopListView2>();
            // Marking the list uninitialised makes the first UpdateUI call InitListView.
            mParentScroview.mListViewInited = false;
            mContent = mParentScroview.transform.Find("Viewport/Content").GetComponent<RectTransform>();

        }

        /// <summary>
        /// 初始话
        /// </summary>
        public void InitItem(LoopListView2 mLoopList, int index, MessageData.ReqEvaluationJsonTypes.QuestionList data, ScrollRect scroll)
        {
            // Nothing is built for a null question or when no answer dictionary has been obtained;
            // if GameData has no data now, DicAnswer keeps its earlier value.
            if (data == null)
            {
                
                return;
            }

            if(TSingleton<GameData>.Singleton.GetMyEvaluation.data != null)
            {
                DicAnswer = TSingleton<GameData>.Singleton.GetMyEvaluation.data.AnSwerSelect;
            }
            if (DicAnswer == null)
            {
                return;
            }

            if (mVHScroll!=null)
            {
                mVHScroll.parentScroll = scroll;
                mVHScroll.loopView = mParentScroview;
            }

            if (mDataClass == null)
            {
                mDataClass = new List<QuesTionClasee>();
            }
            mDataClass.Clear();


            // Row 0 is always the title and the options follow in their given order, so the row
            // count is the option count plus one.
            mDataClass.Add(new QuesTionClasee 
            {
                mOpentionType = OpentionType.QUSTION,
                mQuestionCont = data.Title
            });

            if (data.Option!=null)
            {
                for (int i = 0; i < data.Option.Count; i++)
                {
                    mDataClass.Add(new QuesTionClasee 
                    {
                        mOpentionType = OpentionType.OPTION,
                        mOption = data.Option[i],
                        mCteont = data.Option[i].Content,
                        mQuestionList = data
                    });
                }               
            }

            mQuestionList = data;
            mOptions = data.Option;

            UpdateUI();
        }

        private void UpdateUI()
        {
            // The first call creates the list; later calls refresh the shown rows when the count
            // is unchanged, or resize the list when it differs.
            if (!mParentScroview.mListViewInited)
            {
                mParentScroview.InitListView(mDataClass.Count, OnGetItemByIndex);
            }
            else
            {
                if (mParentScroview.ItemTotalCount == mDataClass.Count)
                {
                    mParentScroview.RefreshAllShownItem();
                }
                else
                {
                    mParentScroview.SetListItemCount(mDataClass.Count, true);
                }
            }
        }

        private LoopListViewItem2 OnGetItemByIndex(LoopListView2 loopList, int index)
        {
            if (index < 0 || index >= mDataClass.Count) return null;
            // Each row fetch resets the scroll position and both counters; OnBtnEvent recounts
            // them when the last row is built.
            mContent.anchoredPosition = Vector2.zero;
            ContrastMark = 0;
            RightIndex = 0;

            LoopListViewItem2 item = null;
            QuesTionClasee data = mDataClass[index];
            if (data == null)
            {
                return null;
            }
            if (data.mOpentionType == OpentionType.QUSTION)
            {
                if (dic == null)
                {
                    dic = new Dictionary<UIButtonExtension, QuesTionClasee>();
                }
                // The title row clears dic, so buttons from an earlier question are dropped before
                // this question's options register.
                dic.Clear();

                item = loopList.NewListViewItem("CommentTempLate");
                // Title and option rows use different prefabs, CommentTempLate and Picture, each
                // filled by its own item class.
                Create<ItemAnSwerTopes>(item.gameObject).InitItem(loopList, index, data);
            }
            else
            {
                item = loopList.NewListViewItem("Picture");
                // ContainsKey keeps Add from throwing for a button already present; the first row
                // stored for that button stays.
                if (!dic.ContainsKey(item.transform.Find("Image").GetComponent<UIButtonExtension>()))
                {
                    dic.Add(item.transform.Find("Image").GetComponent<UIButtonExtension>(), data);
                }
                // Buttons are wired only when the last option row is built, so by then every
                // earlier option must already be in dic.
                if (index == mDataClass.Count - 1)
                {
                    OnBtnEvent();
                }
                Create<ItemAnSwer>(item.gameObject).InitItem(loopList, index, data);
            }
            return item;
        }

        private void OnBtnEvent()
        {
            foreach (var item in dic)
            {
                // For three options with IsRight "1", "0", "1" and only the first selected, the
                // loop ends with RightIndex 2 and ContrastMark 1.
                item.Key.enabled = true;
                if (item.Value.mOption.IsRight == "1")
                {
                    RightIndex++;
                }
                if (item.Value.mOption.IsRight == "1" && item.Value.mOption.IsSelect)
                {
                    ContrastMark++;
                }
                // Before the question is sent, only selection decides the colors: selected and
                // unselected each have their own fill and text color.
                if (item.Value.mOption.IsSelect)
                {
                    ColorUtility.TryParseHtmlString("#3ABDFF", out mUpBGcolor);//#3ABDFF
                    item.Key.GetComponent<Image>().color = mUpBGcolor;
                    ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                    item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                }
                else
                {
                    ColorUtility.TryParseHtmlString("#F3F5F8", out mUpBGcolor);//#F3F5F8
                    ColorUtility.TryParseHtmlString("#666666", out mUpBGcolorText);
                    item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                    item.Key.GetComponent<Image>().color = mUpBGcolor;
                }

                // Once the question is sent, colors show the result: correct options get one fill
                // whether chosen or not, a chosen wrong option gets another, and the rest stay
                // plain. Each of the four cases continues, so no listener is removed or added for
                // a sent question.
                if (item.Value.mQuestionList.IsSend)
                {
                    //是否正确 并且点中了这个Btn
                    if (item.Value.mOption.IsSelect && item.Value.mOption.IsRight == "1")
                    {
                        ColorUtility.TryParseHtmlString("#2BCB91", out mUpBGcolor);
                        item.Key.GetComponent<Image>().color = mUpBGcolor;
                        ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                        item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                        continue;
                    }

                    //错误答案
                    if (item.Value.mOption.IsSelect && item.Value.mOption.IsRight != "1") 
                    {
                        ColorUtility.TryParseHtmlString("#FF724D", out mUpBGcolor);
                        item.Key.GetComponent<Image>().color = mUpBGcolor;
                        ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                        item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                        continue;
                    }

                    //是否正确 并且没有点中这个Btn
                    if (!item.Value.mOption.IsSelect && item.Value.mOption.IsRight == "1")
                    {
                        ColorUtility.TryParseHtmlString("#2BCB91", out mUpBGcolor);
                        item.Key.GetComponent<Image>().color = mUpBGcolor;
                        ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                        item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                        continue;
                    }

                    if (!item.Value.mOption.IsSelect && item.Value.mOption.IsRight != "1")
                    {
                        ColorUtility.TryParseHtmlString("#F3F5F8", out mUpBGcolor);
                        item.Key.GetComponent<Image>().color = mUpBGcolor;
                        ColorUtility.TryParseHtmlString("#666666", out mUpBGcolorText);
                        item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                        continue;
                    }
                }

                // Old listeners are removed first so a button does not also fire for a row it held
                // before.
                item.Key.onClick.RemoveAllListeners();
                // Each lambda captures its own foreach pair, so every button reports its own row.
                item.Key.onClick.AddListener(() =>
                {
                    OnClickSetting(item.Key, item.Value);
                });
            }
        }

        /// <summary>
        /// Records the clicked option as this question's answer, toggles its selection and
        /// rescores. IsCorrect and QuestionId come from int.Parse, so IsRight and Id must be
        /// integer strings.
        /// </summary>
        private void OnClickSetting(UIButtonExtension btn,QuesTionClasee option)
        {
            AnswerItemSelect tAnswerItemSelect = new AnswerItemSelect();
            tAnswerItemSelect.IsCorrect = int.Parse(option.mOption.IsRight);
            tAnswerItemSelect.QuestionId = int.Parse(option.mQuestionList.Id);
            //这个Option 的id
            if (option.mQuestionList.ActionType!="2")
            {
                tAnswerItemSelect.AnswerList = option.mOption.Id;//这个选项的id
            }
            else
            {
                tAnswerItemSelect.AnswerList = string.IsNullOrEmpty(option.mQuestionList.seleceID) ? string.Empty : option.mQuestionList.seleceID.Substring(1);  //从第一位开始
            }

            // An earlier answer for the same question Id is replaced instead of a second entry
            // being added.
            if (DicAnswer.ContainsKey(option.mQuestionList.Id))
            {
                DicAnswer[option.mQuestionList.Id] = tAnswerItemSelect;
            }
            else
            {
                DicAnswer.Add(option.mQuestionList.Id, tAnswerItemSelect);

            }

            //如果不是多选题就先将其他选项设置为灰色
            if (option.mQuestionList.ActionType != "2")
            {
                // Every option is cleared here, including the clicked one, so the check below
                // always takes the select path on a single-choice click.
                foreach (var item in dic)
                {
                    ColorUtility.TryParseHtmlString("#F3F5F8", out mUpBGcolor);
                    ColorUtility.TryParseHtmlString("#666666", out mUpBGcolorText);
                    item.Key.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                    item.Key.GetComponent<Image>().color = mUpBGcolor;
                    item.Value.mOption.IsSelect = false;
                    item.Key.enabled = true;
                }
            }


            if (!option.mOption.IsSelect)
            {
                ColorUtility.TryParseHtmlString("#3ABDFF", out mUpBGcolor);
                btn.GetComponent<Image>().color = mUpBGcolor;
                ColorUtility.TryParseHtmlString("#FFFFFF", out mUpBGcolorText);
                btn.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
                option.mOption.IsSelect = true;

                

                if (option.mQuestionList.ActionType=="2")
                {
                    btn.enabled = true;
                    // Appending, then dropping the leading comma: "" becomes ",5" and AnswerList
                    // "5"; a later pick of 7 gives ",5,7" and "5,7".
                    option.mQuestionList.seleceID += "," + option.mOption.Id;
                    tAnswerItemSelect.AnswerList = option.mQuestionList.seleceID.Substring(1);
                    // isMultiple counts wrong options currently chosen; Calculation gives full
                    // marks only while it is 0.
                    if (option.mOption.IsRight != "1")
                    {
                        option.mQuestionList.isMultiple += 1;
                    }
                }
                else
                {
                    // A chosen single-choice button is disabled so it cannot be clicked again; the
                    // clearing loop re-enables all buttons on the next pick.
                    btn.enabled = false;
                }
                JudgementEvent(option);

                return;
            }

           
            ColorUtility.TryParseHtmlString("#F3F5F8", out mUpBGcolor);
            option.mOption.IsSelect = false;
            ColorUtility.TryParseHtmlString("#666666", out mUpBGcolorText);
            btn.transform.Find("Text").GetComponent<Text>().color = mUpBGcolorText;
            btn.GetComponent<Image>().color = mUpBGcolor;

            if (option.mQuestionList.ActionType == "2")
            {
                // Deselecting removes ",<id>" from the list: ",5,7" minus 5 becomes ",7", saved as
                // "7"; an emptied list saves an empty string.
                option.mQuestionList.seleceID = option.mQuestionList.seleceID.Replace("," + option.mOption.Id, string.Empty);
                tAnswerItemSelect.AnswerList = string.IsNullOrEmpty(option.mQuestionList.seleceID) ? string.Empty : option.mQuestionList.seleceID.Substring(1);
                if (option.mOption.IsRight == "1")
                {
                    // Keeps the selected-correct count from going below zero.
                    if (ContrastMark != 0)
                    {
                        ContrastMark -= 1;
                    }
                }else
                {
                    option.mQuestionList.isMultiple -= 1;
                }
                
                btn.enabled = true;
            }
            else
            {
                btn.enabled = false;
            }

            // After a deselect the score is rechecked with the updated counts.
            Calculation(option);
        }


        //是否计算推理分数
        private void JudgementEvent(QuesTionClasee option)
        {
            
            // A correct pick raises the count and rechecks: with two correct options, the second
            // correct pick makes ContrastMark 2, and with isMultiple 0 the question scores.
            if (option.mOption.IsRight == "1")
            {
                ContrastMark++;
                Calculation(option);
            }

            if (option.mOption.IsRight != "1")
            {
                // For ActionType other than "1" and "2", a wrong pick also lowers the
                // selected-correct count.
                if (option.mQuestionList.ActionType!="1" && option.mQuestionList.ActionType!="2")
                {
                    if (ContrastMark != 0)
                    {
                        ContrastMark -= 1;
                    }
                }
                
                // A wrong pick always sets this question's Tag score to 0.
                GetScoreStr(option, false);
            }


            
        }

        private void Calculation(QuesTionClasee option)
        {
            // Full marks need every correct option selected and no wrong one; ContrastMark 2 and
            // RightIndex 2 with isMultiple 1 still scores 0.
            if (ContrastMark == RightIndex && option.mQuestionList.isMultiple == 0)
            {
                GetScoreStr(option, true);
            }
            else
            {
                GetScoreStr(option, false);
            }
        }

        private void GetScoreStr(QuesTionClasee option,bool isRight)
        {
            // Tag picks which score field is written; Tag "2", Score "5" and isRight give
            // InferScore 5. Any other Tag changes nothing, and Score must parse as an integer.
            switch (option.mQuestionList.Tag)
            {
                case "1":                 //Tag 类型 1.概括 -> （搜索对应的值赋值Tag 值的GeneralizationScore） 2.推理 -> （搜索对应的值赋值Tag 值的InferScore） 3.理解感受 -> （搜索对应的值赋值Tag 值的FeelScore） 4.欣赏评价 -> （搜索对应的值赋值Tag 值的AppreciateScore）
                    if (isRight)
                    {
                        option.mQuestionList.GeneralizationScore = int.Parse(option.mQuestionList.Score);
                    }
                    else
                    {
                        option.mQuestionList.GeneralizationScore = 0;
                    }
                    break;
                case "2":
                    if (isRight)
                    {
                        option.mQuestionList.InferScore = int.Parse(option.mQuestionList.Score);
                    }
                    else
                    {
                        option.mQuestionList.InferScore = 0;
                    }
                    break;
                case "3":
                    if (isRight)
                    {
                        option.mQuestionList.FeelScore = int.Parse(option.mQuestionList.Score);
                    }
                    else
                    {
                        option.mQuestionList.FeelScore = 0;
                    }
                    break;
                case "4":
                    if (isRight)
                    {
                        option.mQuestionList.AppreciateScore = int.Parse(option.mQuestionList.Score);
                    }
                    else
                    {
                        option.mQuestionList.AppreciateScore = 0;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
