/*
 * Fills one leaderboard entry, used both for the podium slots and for rows of the rank window's
 * scrolling list. SetContent stores the entry and its index; when the entry is not null,
 * UpdateMyUI writes the rank, name and score text and loads the avatar through
 * Utils.GetRealPictures. The index only controls whether the row background is shown.
 */
using MessageData;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
namespace ReadBook
{
    public class RankItem : WObject
    {
        /// <summary>
        /// 数据
        /// </summary>
        private ReqMyRankJsonTypes.QiTaRen mData;

        /// <summary>
        /// -1 marks a podium slot; any other value is the row's index in the scroll list.
        /// </summary>
        private int mindex;


        private UnityEngine.UI.Image image_item_template;
        private UnityEngine.UI.Button button_item_template;
        private UnityEngine.UI.Text text_textRank;
        private CircleImage circleimage_headimg;
        private Text text_textName;
        private Text text_textScore;
        private UnityEngine.UI.Image mask;


        protected override void InitUI()
        {
            base.InitUI();

            image_item_template = transform.Find("bg").GetComponent<UnityEngine.UI.Image>();
            this.button_item_template = this.transform.GetComponent<UnityEngine.UI.Button>();
            this.text_textRank = this.transform.Find("textRank").GetComponent<Text>();
            this.circleimage_headimg = this.transform.Find("headimg").GetComponent<CircleImage>();
            this.mask = this.transform.Find("headimg/mask").GetComponent<UnityEngine.UI.Image>();
            this.text_textName = this.transform.Find("textName").GetComponent<Text>();
            this.text_textScore = this.transform.Find("textScore").GetComponent<Text>();

        }

        protected override void AddEvent()
        {
            base.AddEvent();
            this.button_item_template.onClick.AddListener(this.Onitem_templateClicked);
        }

        public void SetContent(ReqMyRankJsonTypes.QiTaRen myData,int index)
        {
            this.mData = myData;
            this.mindex = index; 
            // A null entry returns before drawing, so the row keeps whatever text it showed
            // before.
            if (mData == null)
            {
                return;
            }
            UpdateMyUI();
        }

        void UpdateMyUI()
        {

            // Podium slots (-1) and list row 0 hide the background image, and every other row
            // shows it; both parity branches set the mask and background to opaque white.
            if (mindex != -1)
            {
                if (mindex % 2 != 0)
                {
                    mask.color = new Color32(255, 255, 255, 255);
                    image_item_template.color = new Color32(255, 255, 255, 255);
                }
                else
                {
                    mask.color = new Color32(255, 255, 255, 255);
                    image_item_template.color = new Color32(255, 255, 255, 255);
                }
                image_item_template.gameObject.SetActive(mindex != 0);
            }
            else
            {
                image_item_template.gameObject.SetActive(false);
            }
            this.text_textRank.text = this.mData.PaiMing;
            this.text_textName.text = this.mData.StuName;
            this.text_textScore.text = this.mData.JiFen;
            // The avatar is loaded from the entry's TouXiang into the circular head image.
            Utils.GetRealPictures(mData.TouXiang, circleimage_headimg);
        }


        void Onitem_templateClicked()
        {
                       
        }
    }
}
