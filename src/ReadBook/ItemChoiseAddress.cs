using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace ReadBook
{
    public class ItemChoiseAddress : SolreLor.WObject
    {
        /// <summary>
        /// Only one of these three owners is set, depending on which Init method was used. The click
        /// handler that belongs to that owner is the only one attached.
        /// </summary>
        UIRegisterGuideWindow shopaddress;
        UIMyInFoWindow shopaddressMyinfo;
        UIShopAddressWindow shopaddressShop;
        Address address;
        Text text_name;
        Button button_address;

        //初始化
        public void InitItem(UIRegisterGuideWindow can,Address adr)
        {
             shopaddress = can;
             address = adr;
            text_name = transform.Find("textright").GetComponent<Text>();
            text_name.text = adr.name;
            button_address = transform.GetComponent<Button>();
            button_address.onClick.AddListener(OnClickAddress);
        } 
        /// <summary>
        /// Same setup as InitItem, but a click reports the address to the personal info window.
        /// </summary>
        public void InitItemMyinfo(UIMyInFoWindow can, Address adr)
        {
            shopaddressMyinfo = can;
            address = adr;
            text_name = transform.Find("textright").GetComponent<Text>();
            text_name.text = adr.name;
            button_address = transform.GetComponent<Button>();
            button_address.onClick.AddListener(OnClickAddressMyinfo);
        }
        /// <summary>
        /// Same setup as InitItem, but a click reports the address to the shipping address window.
        /// </summary>
        public void InitItem(UIShopAddressWindow can, Address adr)
        {
            shopaddressShop = can;
            address = adr;
            text_name = transform.Find("textright").GetComponent<Text>();
            text_name.text = adr.name;
            button_address = transform.GetComponent<Button>();
            button_address.onClick.AddListener(OnClickAddressShop);
        }
        private void OnClickAddress()
        {
            shopaddress.OnClickAddress(address);
        }
        private void OnClickAddressMyinfo()
        {
            shopaddressMyinfo.OnClickAddress(address);
        }
        private void OnClickAddressShop()
        {
            shopaddressShop.OnClickAddress(address);
        }
    }
}
