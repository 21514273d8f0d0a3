/*
 * Shows one mall product as a cell and opens its detail window when the exchange button is
 * pressed. InitItem finds the child widgets by path, wires the button, keeps the record for the
 * click handler and fills the cell through InitData.
 */
using Client;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using MessageData;
using MessageData.ReqShoppingMallJsonTypes;

namespace ReadBook
{
    public class ItemShop : WObject
    {
        IntegralMall shopData;
        RawImage imgShop;
        Text text_Name;
        Text text_BuyNum;
        Button button_gobuy;
        Text textHaveNum;

        public void InitItem(IntegralMall data)
        {
            shopData = data;
            imgShop = transform.Find("imgSrc").GetComponent<RawImage>();
            textHaveNum = imgShop.transform.Find("Text").GetComponent<Text>();
            text_Name = transform.Find("bottom/textgoodname").GetComponent<Text>();
            text_BuyNum = transform.Find("bottom/fire/Number").GetComponent<Text>();
            button_gobuy = transform.Find("bottom/btnExchange").GetComponent<Button>();
            button_gobuy.onClick.AddListener(OnClickGoBuy);

            InitData(data);
        }

        private void InitData(IntegralMall data)
        {
            ResManager.Instance.ShowImg(imgShop, data.ImgSrc);
            text_Name.text = data.Name;
            // The stock count appears twice: inside this label (SurplusNumber 5 gives 库存5件) and as
            // the bare number on the next line.
            textHaveNum.text = "库存" + data.SurplusNumber + "件";
            text_BuyNum.text = data.SurplusNumber;
        }

        void OnClickGoBuy()
        {
            LogUtils.Log("ItemShop:OnClickGoBuy");
            // The record kept by InitItem travels along as the ShowWindow argument.
            TSingleton<UIManager>.Singleton.ShowWindow<UIShopDetailsWindow>(UIWindowType.UI_SHOP_DETAILS_WINDOW, shopData);
        }
    }
}
