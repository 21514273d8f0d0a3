using MessageData;
using SolreLor;
using SuperScrollView;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// A row of the points record: what the points were for, when, and how many were earned
    /// (consumptionType 0, shown with "+") or spent (1, shown with "-").
    /// </summary>
    public class ItemRecordsConsumption : WObject
    {
        private Text mTextMemo;
        private Text mTextTime;
        private Text mTextJiFen;

        protected override void InitUI()
        {
            base.InitUI();
            mTextMemo = GetComponent<Text>("textMemo");
            mTextTime = GetComponent<Text>("textTime");
            mTextJiFen = GetComponent<Text>("textJiFen");
        }

        public void InitItem(LoopListView2 loopList, int index, ReqConsumptionJsonTypes.Gelunbilist data, int consumptionType)
        {
            mTextMemo.text = data.Memo;
            mTextTime.text = data.AddTime;
            mTextJiFen.text = StringUtils.LinkText(consumptionType == 0 ? "+" : "-", data.JiFen.ToString());
        }
    }
}
