/*
 * Shows a reading report for a book: a total score with a grade marker, an appraisal for each of
 * four sub-scores and a four-axis radar chart. Init either fills the report at once or, when
 * isReview is set, uploads the scores first and fills the report inside the reply callback, then
 * shows a toast for the upload outcome. SetReview does all the display work. The bands it uses
 * imply sub-score maxima of 20, 30, 20 and 30, which sum to 100.
 */
using SolreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    class UIReviewHistogramWindow : SolreLor.WWindow
    {
        ShuMuJiHua booklist;
        Button btn_Back;
        Text title;
        Transform radarPosParent;
        Text allScore;
        Text allReview;
        Transform allScoreLine;
        Text gaikuo_Score;
        Text gaikuo_Appraise;
        Text ganshou_Score;
        Text ganshou_Appraise;
        Text tuiduan_Score;
        Text tuiduan_Appraise;
        Text jianshang_Score;
        Text jianshang_Appraise;

        protected override void InitUI()
        {
            base.InitUI();
            btn_Back = transform.Find("top/btn_Back").GetComponent<Button>();
            btn_Back.onClick.AddListener(OnBackClick);
            title = transform.Find("text_Title").GetComponent<Text>();
            // Parent of the MyDrawParent radar drawing that SetReview updates last.
            radarPosParent = transform.Find("Review_Histogram/ChartShowParent/zuobiao");
            allScore = transform.Find("Review_Histogram/ScoreParent/text1").GetComponent<Text>();

            allReview = transform.Find("Review_text/Viewport/Content/Back/Review_Result/ChartShowParent/text_text").GetComponent<Text>();
            // Grade marker moved along the score bar; its first child holds the grade label.
            allScoreLine = transform.Find("Review_text/Viewport/Content/Back/Review_Result/ScoreParent/pingce");
            gaikuo_Score = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow1/text_Score").GetComponent<Text>();
            gaikuo_Appraise = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow1/text_text").GetComponent<Text>();
            ganshou_Score = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow2/text_Score").GetComponent<Text>();
            ganshou_Appraise = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow2/text_text").GetComponent<Text>();
            tuiduan_Score = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow3/text_Score").GetComponent<Text>();
            tuiduan_Appraise = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow3/text_text").GetComponent<Text>();
            jianshang_Score = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow4/text_Score").GetComponent<Text>();
            jianshang_Appraise = transform.Find("Review_text/Viewport/Content/Back/Review_Evaluate1/ChartShow4/text_text").GetComponent<Text>();

        }
        /// <summary>
        /// Scores arrive as gaikuo, tuiduan, ganshou, jianshang, but SetReview takes gaikuo,
        /// ganshou, tuiduan, jianshang, so each call reorders them. The upload packs them as
        /// numbered pairs in parameter order; e.g. 15, 12, 20, 25 gives ResultInfo
        /// "1,15|2,12|3,20|4,25".
        /// </summary>
        public void Init(string bookName,string bookplanID, int gaikuo_ScoreIndex, int tuiduan_ScoreIndex, int ganshou_ScoreIndex, int jianshang_ScoreIndex, bool isReview, string couseBookID)
        {
            if (!isReview)
                SetReview(bookName, gaikuo_ScoreIndex, ganshou_ScoreIndex, tuiduan_ScoreIndex, jianshang_ScoreIndex);
            else
                ResManager.Instance.SendURLData(URLS.URL_GETResult, string.Format("BookPlanId={0}&ResultInfo={1}&SourceType={2}&StuId={3}", bookplanID,  "1," + gaikuo_ScoreIndex.ToString() + "|2," + tuiduan_ScoreIndex.ToString() + "|3," + ganshou_ScoreIndex.ToString() + "|4," + jianshang_ScoreIndex.ToString(), 2, SystemPrefs.Current().lastUserId), delegate (string jobj)
                {
                    // The report is filled before the reply is checked, so it shows even when the
                    // upload fails.
                    SetReview(bookName, gaikuo_ScoreIndex, ganshou_ScoreIndex, tuiduan_ScoreIndex, jianshang_ScoreIndex);
                    if (string.IsNullOrEmpty(jobj))
                    {
                        Toast.Show("上传失败！");
                        return;
                    }
                    // A reply that is not a JSON object ends the callback here without any toast.
                    JObject tmp = JsonConvert.DeserializeObject(jobj) as JObject;
                    if (tmp == null)
                        return;
                    LogUtils.Log(tmp.ToString());
                    // Success is read from the boolean result of the first element of the reply's
                    // data array.
                    if (!(bool)tmp["data"][0]["result"])
                    {
                        Toast.Show("上传失败！");
                        return;
                    }
                    else
                    {
                        Toast.Show("上传成功！");
                    }
                }, true);
        }


        void OnBackClick()
        {
            ToBack();
        }

        /// <summary>
        /// Sums the four scores into the total, then picks a grade band: 90 and up, 80 to below 90,
        /// 60 to below 80, or anything lower. Each band sets the same colour in the rich-text
        /// message and on the marker.
        /// </summary>
        void SetReview(string BookName, int gaikuo, int ganshou, int tuiduan, int jianshang)
        {
            title.text = BookName + "报告";
            // all is a float, so the marker division below keeps its fraction.
            float all = gaikuo + ganshou + tuiduan + jianshang;
            allScore.text = all.ToString();
            if (all >= 90)
            {
                allReview.text = "您" + BookName + "测评成绩为<color=#E0DD00>" + all.ToString() + "</color>分，被认定为<color=#E0DD00>优秀</color>。继续保持吧！";
                // Marker x is the total's share of a 635-unit bar; a total of 85 gives 0.85 × 635
                // = 539.75, and y stays at 35.5.
                allScoreLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(all / 100 * 635, 35.5f, 0);
                allScoreLine.GetComponent<Image>().color = new Color(224 / 255f, 221 / 255f, 0 / 255f);
                allScoreLine.GetChild(0).GetComponent<Text>().text = "优秀";
                // A full 100 overrides the message and marker colour with a brighter yellow and
                // keeps the same grade label.
                if (all == 100)
                {
                    allReview.text = "您" + BookName + "测评成绩为<color=#FFFF00>" + all.ToString() + "</color>分，被认定为<color=#FFFF00>优秀</color>。继续保持吧！";
                    allScoreLine.GetComponent<Image>().color = new Color(1, 1, 0 / 255f);
                }
            }
            else if (all >= 80 && all < 90)
            {
                allReview.text = "您" + BookName + "测评成绩为<color=#FABA54>" + all.ToString() + "</color>分，被认定为<color=#FABA54>良好</color>。再加把劲呦！";
                allScoreLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(all / 100 * 635, 35.5f, 0);
                allScoreLine.GetComponent<Image>().color = new Color(250 / 255f, 186 / 255f, 84 / 255f);
                allScoreLine.GetChild(0).GetComponent<Text>().text = "良好";
            }
            else if (all >= 60 && all < 80)
            {
                allReview.text = "您" + BookName + "测评成绩为<color=#FF6900>" + all.ToString() + "</color>分，被认定为<color=#FF6900>合格</color>。要努力啦！";
                allScoreLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(all / 100 * 635, 35.5f, 0);
                allScoreLine.GetComponent<Image>().color = new Color(255 / 255f, 105 / 255f, 0 / 255f);
                allScoreLine.GetChild(0).GetComponent<Text>().text = "合格";
            }
            else
            {
                // Every total below 60 lands here, including totals made from negative scores.
                allReview.text = "您" + BookName + "测评成绩为<color=#FF0000>" + all.ToString() + "</color>分，被认定为<color=#FF0000>不足</color>。多多努力呦！";
                allScoreLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(all / 100 * 635, 35.5f, 0);
                allScoreLine.GetComponent<Image>().color = new Color(1, 0, 0);
                allScoreLine.GetChild(0).GetComponent<Text>().text = "不足";
            }


            gaikuo_Score.text = "您的得分：" + gaikuo.ToString() + "分";
            // Appraisal bands are five points wide and stop at 20. A score above 20 matches none,
            // so the appraisal keeps whatever text it had before.
            if (gaikuo <= 5)
            {
                gaikuo_Appraise.text = "您没有基本的概括能力和提取语段关键信息的能力，需要大量进行阅读，补足基础层面的知识，再进一步进行阅读强化训练。";
            }
            else if (gaikuo <= 10 && gaikuo > 5)
            {
                gaikuo_Appraise.text = "您没有掌握概括问题的精髓，提取文段关键信息的能力较弱。故需要多读书，再进一步加强练习。";
            }
            else if (gaikuo <= 15 && gaikuo > 10)
            {
                gaikuo_Appraise.text = "您有一定的概括能力，但对提取的关键信息未能进行较为准确地表达。故需要多做概括类型的题目，进一步强化训练。";
            }
            else if (gaikuo <= 20 && gaikuo > 15)
            {
                gaikuo_Appraise.text = "您的概括能力较强，提取关键信息的能力也较好，能对关键信息进行比较准确地表达。";
            }

            ganshou_Score.text = "您的得分：" + ganshou.ToString() + "分";
            // Same scheme as gaikuo, with six bands up to 30.
            if (ganshou <= 5)
            {
                ganshou_Appraise.text = "您对本段内容不能理解，不能感知文段的主要内容，也不明确本段的写作对象。故需要在这方面大量练习，进行强化。";
            }
            else if (ganshou <= 10 && ganshou > 5)
            {
                ganshou_Appraise.text = "您理解主要内容的能力较弱，基本不能感知文段的主要内容，对写作对象的概念较为模糊。故需要多读文章进行训练。";
            }
            else if (ganshou <= 15 && ganshou > 10)
            {
                ganshou_Appraise.text = "您能够初步理解文段的主要内容，但对文段主旨的理解有所偏差，不能较为准确地把握文段主旨。故需要加强此方面的阅读强化训练。";
            }
            else if (ganshou <= 20 && ganshou > 15)
            {
                ganshou_Appraise.text = "您能理解文段的主要内容，并进行进一步分析。能够抓住文段主旨，但进行表达时有所偏差，还需要进一步强化训练。";
            }
            else if (ganshou <= 25 && ganshou > 20)
            {
                ganshou_Appraise.text = "您能较为准确地理解文段主要内容，并进行分析。能够抓住文段主旨，进行较为准确地表达。故需要进一步加强阅读练习，此方面能力会更加突出。";
            }
            else if (ganshou <= 30 && ganshou > 25)
            {
                ganshou_Appraise.text = "您能准确理解文段主要内容，抓住文段主旨进行准确分析，且书面表达能力也较为准确，此方面能力较为优秀。";
            }

            tuiduan_Score.text = "您的得分：" + tuiduan.ToString() + "分";
            // Four bands up to 20, like gaikuo.
            if (tuiduan <= 5)
            {
                tuiduan_Appraise.text = "您不能理解文段中出现的关键字词，也不能解释重要词句的语境含义及作用。故需要增强字词理解等基本能力和联系上下文理解字词的能力。";
            }
            else if (tuiduan <= 10 && tuiduan > 5)
            {
                tuiduan_Appraise.text = "您对文段中出现的关键字词把握不准确，不能深入理解字词在语境中的含义及作用。故需要进行关键字词句理解的强化训练。";
            }
            else if (tuiduan <= 15 && tuiduan > 10)
            {
                tuiduan_Appraise.text = "您能理解部分关键字词的含义，但不能深入体会重要字词在语境中的含义及作用。故需要进行多层面的阅读，深入理解字词在文本中的作用。";
            }
            else if (tuiduan <= 20 && tuiduan > 15)
            {
                tuiduan_Appraise.text = "您能准确理解关键字词在文中的含义，并能准确把握其作用，此方面能力较为优秀。";
            }


            jianshang_Score.text = "您的得分：" + jianshang.ToString() + "分";
            // Six bands up to 30, like ganshou.
            if (jianshang <= 5)
            {
                jianshang_Appraise.text = "您对文本结构、形象等理解能力极差，不能对文本主要形象作出正确的评价，也不能理解文本主题，鉴赏能力极弱。故需要进行大量阅读练习，阅读大量图书进行补足。";
            }
            else if (jianshang <= 10 && jianshang > 5)
            {
                jianshang_Appraise.text = "您理解能力较差，不能熟读文本，不会对文本主要形象做出准确的评价，对文本的主题不能深入理解，鉴赏能力较差。故需要进行大量的阅读，加强训练。";
            }
            else if (jianshang <= 15 && jianshang > 10)
            {
                jianshang_Appraise.text = "您理解能力较弱，对文本对象的评价不够具体、准确，能初步理解文本主题，有一定的鉴赏能力。故需要进行一定量的文学阅读，加强对文本对象的理解和鉴赏能力。";
            }
            else if (jianshang <= 20 && jianshang > 15)
            {
                jianshang_Appraise.text = "您对文本结构和形象有一定的理解能力，但对文本主题的理解有一定的偏差，鉴赏能力较弱。故需要强化文本阅读理解，提高鉴赏能力。";
            }
            else if (jianshang <= 25 && jianshang > 20)
            {
                jianshang_Appraise.text = "您能够初步理解文本结构和本文形象，有一定的鉴赏能力，但此方面能力还需要进一步加强。故建议进一步强化阅读训练。";
            }
            else if (jianshang <= 30 && jianshang > 25)
            {
                jianshang_Appraise.text = "您文本理解能力非常优秀，鉴赏能力较强，对文本的理解和主题的理解都较为优秀。";
            }


            // Each radar point sits 10 units out plus 100 times the score's share of its maximum;
            // ganshou 15 of 30 puts the right point at x 60, and the left and down points use
            // negative offsets. The float casts avoid integer division, which would make 15/30
            // equal 0. SetPos is called only after all four points are set.
            MyDrawParent mdp = radarPosParent.Find("MyDrawParent").GetComponent<MyDrawParent>();
            mdp.vleft = new Vector2(-100 * ((float)jianshang / (float)30) - 10, 0);
            mdp.vdown = new Vector2(0, -100 * ((float)tuiduan / (float)20) - 10);
            mdp.vright = new Vector2(100 * ((float)ganshou / (float)30) + 10, 0);
            mdp.vup = new Vector2(0, 100 * ((float)gaikuo / (float)20) + 10);
            mdp.SetPos();
        }
    }
}
