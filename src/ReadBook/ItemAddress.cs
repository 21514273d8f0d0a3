/*
 * Shows one saved shipping address as a list row and opens the address window to edit it. InitItem
 * must run first: it finds the row's child widgets by path, wires the buttons, fills the labels
 * through InitData and keeps the record that OnClickChange later passes to the edit window.
 */
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MessageData;
using MessageData.ReqShoppingAddressJsonTypes;

namespace ReadBook
{
    public class ItemAddress : WObject
    {
        MyShippingAddress addressdata;
        Text text_Name;
        Text text_Phone;//手机号mobile
        Text textaddress;//地址  
        Button btn_Change;
        Toggle selectedbook;
        public void InitItem(MyShippingAddress data)
        {
            LogUtils.Log("ItemAddress:InitItem:" + data);
            addressdata = data;
            text_Name = transform.Find("textname").GetComponent<Text>();
            text_Phone = transform.Find("textname/textphone").GetComponent<Text>();
            textaddress = transform.Find("textaddress").GetComponent<Text>();

            btn_Change = transform.Find("btnModify").GetComponent<Button>();
            btn_Change.onClick.AddListener(OnClickChange);

            selectedbook = transform.Find("selectedbook").GetComponent<Toggle>();
            // Turning off the Button component while the row is unticked stops the modify button
            // from responding; ticking the row makes it clickable again.
            selectedbook.onValueChanged.AddListener(delegate(bool isOn) 
            {
                if (!isOn)
                {
                    btn_Change.enabled = false;
                }
                else
                {
                    btn_Change.enabled = true;
                }
            });
            InitData(data);
        }
        /// <summary>
        /// 初始化选择地址
        /// </summary>
        /// <param name="data"></param>
        private void InitData(MyShippingAddress data)
        {
            text_Name.text = data.Name;
            text_Phone.text = data.Mobile;
            // The four parts are joined with no separator, so province A, city B, district C and
            // street D show as one run of text, ABCD.
            textaddress.text = data.Province + data.City + data.District + data.Address;
        }
        /// <summary>
        /// 点击修改
        /// </summary>
        void OnClickChange()
        {
            // False marks an edit of this existing address; the add button of the order window
            // sets true and passes null instead.
            GameDataManager.Instance.IsAddress = false;
            UIShopAddressWindow addre=TSingleton<UIManager>.Singleton.ShowWindow<UIShopAddressWindow>(UIWindowType.UI_SHOP_ADDRESS_WINDOW);
            if (addre!=null)
            {
                addre.IniteCanvasData(addressdata);
            }
        }

    }
}
