/*
 * Lets the user add a new shipping address or edit an existing one, then sends it to the server.
 * IniteCanvasData takes an existing record, or null, and fills the input fields. The
 * province/city/district panel is a three-step picker driven by OnClickAddress: mAddressIndex
 * counts how many levels are chosen, and SetItem rebuilds the rows at each step. OnClickSave picks
 * add or update from GameDataManager.Instance.IsAddress and checks the name, phone and picked
 * levels. On server success it writes the record into the shared GameData address list and
 * refreshes the shop details and book order windows when they are returned. Results appear in a
 * confirm dialog, which closes this window after a successful save.
 */
using SolreLor;
using MessageData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ReadBook
{
    /// <summary>
    /// 增加和修改收货地址
    /// </summary>
    public class UIShopAddressWindow : WWindow
    {
        //收货地址数据
        private ReqShoppingAddressJsonTypes.MyShippingAddress mAddressData;
        //收货地址界面
        private Button mButong_back;
        private InputField mInput_name;
        private InputField mInput_phone;
        /// <summary>
        /// Shows the province, city and district names joined with no separator, so "A", "B" and
        /// "C" display as "ABC".
        /// </summary>
        private InputField mInput_shengshi;
        private InputField mInput_address;
        private Button mButton_Sheng;
        /// <summary>
        /// Picker panel, hidden in InitUI and shown by OnClickSheng; mText_Sheng, mText_Shi and
        /// mText_Qu show the pick at each level.
        /// </summary>
        private GameObject mObjSheSheng;
        //编辑确定按钮
        private Button mButton_Save;
        private Text mText_Sheng;
        private Text mText_Shi;
        private Text mText_Qu;
        private Button mButton_Ok;
        /// <summary>
        /// Row template, kept inactive and outside mContent, cloned once per Address by SetItem.
        /// </summary>
        private GameObject mObjAddName;
        /// <summary>
        /// Parent of the picker rows; SetItem destroys every child under it before adding new rows.
        /// </summary>
        private Transform mContent;
        //地址改变类型  0 代表省  1  代表市  2 代表区县
        private int mAddressIndex;
        /// <summary>
        /// All controls are found by fixed hierarchy paths under "ui_mine"; if a node is renamed,
        /// Find returns null and the following GetComponent call throws.
        /// </summary>
        protected override void InitUI()
        {
            base.InitUI();
            Transform tr = this.transform.Find("ui_mine");
            this.mButong_back = tr.Find("top/btn_back").GetComponent<Button>();
            this.mButong_back.onClick.AddListener(OnClickBack);
            this.mInput_name = tr.Find("reciever/Recievers/Reciever").GetComponent<InputField>();
            this.mInput_phone = tr.Find("phone/PhoneNumbers/PhoneNumber").GetComponent<InputField>();
            this.mInput_shengshi = tr.Find("province/Text/inputAddress").GetComponent<InputField>();
            this.mInput_address = tr.Find("address/Text/AddressLabel").GetComponent<InputField>();
            this.mButton_Sheng = tr.Find("province/btnChangeProvince").GetComponent<Button>();
            this.mButton_Sheng.onClick.AddListener(OnClickSheng);
            this.mButton_Save = tr.Find("save/btnSave").GetComponent<Button>();
            this.mButton_Save.onClick.AddListener(OnClickSave);
            //省市区选择框
            this.mObjSheSheng = tr.Find("panelSelectAddress").gameObject;
            this.mObjSheSheng.SetActive(false);
            this.mText_Sheng = this.mObjSheSheng.transform.Find("bg (1)/btnProvince/Text").GetComponent<Text>();
            this.mText_Shi = this.mObjSheSheng.transform.Find("bg (1)/btnCity/Text").GetComponent<Text>();
            this.mText_Qu = this.mObjSheSheng.transform.Find("bg (1)/btnDistrict/Text").GetComponent<Text>();
            this.mButton_Ok = this.mObjSheSheng.transform.Find("bg (1)/btnConfirm").GetComponent<Button>();
            this.mButton_Ok.onClick.AddListener(OnClickChoiseAddressOK);
            this.mContent = this.mObjSheSheng.transform.Find("bg (1)/Scroll View/Viewport/Content");
            this.mObjAddName = this.mObjSheSheng.transform.Find("bg (1)/Scroll View/template").gameObject;
            this.mObjAddName.SetActive(false);
        }
        /// <summary>
        /// Pass an existing record to edit it, or null to start a new one; the input fields must
        /// already be bound by InitUI.
        /// </summary>
        public void IniteCanvasData(ReqShoppingAddressJsonTypes.MyShippingAddress data)
        {
            this.mAddressData = data;
            InitData(this.mAddressData);
        }
        /// <summary>
        /// 初始化界面数据
        /// </summary>
        /// <param name="data"></param>
        private void InitData(ReqShoppingAddressJsonTypes.MyShippingAddress data)
        {
            // With no record, a new one is created so that SetAddressData and OnClickSave never
            // read a null mAddressData. ProvinceId is "1" and the names are the level labels.
            // CityId and DistrictId keep their defaults, and the name, phone and address fields
            // are left as they are.
            if (this.mAddressData == null)
            {
                this.mAddressData = new ReqShoppingAddressJsonTypes.MyShippingAddress();
                this.mAddressData.ProvinceId = "1";
                this.mAddressData.Province = "省";
                this.mAddressData.City = "市";
                this.mAddressData.District = "区";
                this.mInput_shengshi.text = "  省  市  区";
            }
            else
            {
                this.mInput_name.text = data.Name;
                this.mInput_phone.text = data.Mobile;
                this.mInput_shengshi.text = data.Province + data.City + data.District;
                this.mInput_address.text = data.Address;
            }
        }

        /// <summary>
        /// 设置提示内容
        /// </summary>
        private void SetAlertStr(string str, bool isTrue = false)
        {
            // The dialog has only a confirm button; isTrue decides whether confirming also hides
            // this window, and the add and edit success paths pass true.
            DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM, (DIALOG_BOTTON_TYPE type, object[] param) =>
            {
                if (type == DIALOG_BOTTON_TYPE.CONFIRM)
                {
                    if (isTrue == true)
                    {
                        Hide();
                    }
                    LogUtils.Log(str);
                }
            }, "系统提示", str, "确定");
        }
        private void OnClickBack()
        {
            this.ToBack();
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        private void OnClickSave()
        {
            // Builds the request body from the input fields and the ids picked in the panel; the
            // key strings Name, ShuoJi, Sheng, Shi, Qu and DiZhi are sent exactly as written.
            JObject jObject = new JObject();
            jObject["Name"] = this.mInput_name.text;
            jObject["ShuoJi"] = this.mInput_phone.text;
            jObject["Sheng"] = this.mAddressData.ProvinceId;
            jObject["Shi"] = this.mAddressData.CityId;
            jObject["Qu"] = this.mAddressData.DistrictId;
            jObject["DiZhi"] = this.mInput_address.text;
            // The JSON is escaped because it becomes the NewValues value in an &-separated
            // parameter string, where raw braces, quotes, & or = would split the parameters.
            string json = System.Uri.EscapeDataString(jObject.ToString());
            // IsAddress true adds a new address; false updates the one whose id is
            // GameDataManager.Instance.dizhiID.
            if (GameDataManager.Instance.IsAddress == true)
            {
                // Checks the name, the phone and the province and city picker labels; the district
                // label and the street address are not checked.
                if (this.mInput_name.text != "" && this.mInput_phone.text != "" && this.mText_Sheng.text != "" && this.mText_Shi.text != "")
                {
                    // IsHandset shows its own alert when it returns false, so nothing else happens
                    // here in that case.
                    bool IsHandset = this.IsHandset(this.mInput_phone.text);
                    if (IsHandset == true)
                    {
                        //添加收货地址接口
                        ResManager.Instance.SendURLData(URLS.URL_AddJiJianDiZhi, "NewValues=" + json + "&StuId=" + GameDataManager.Instance.GetDefsData().StudentID + "&UserName=" + GameDataManager.Instance.GetDefsData().StudentPhone, (string js) =>
                        {
                            // The reply is read as an object whose "data" array holds the result;
                            // only element 0 is used, and "result" is compared as the string
                            // "True".
                            JObject task = ((JObject)(JsonConvert.DeserializeObject(js)))["data"][0] as JObject;
                            if (task["result"].ToString() == "True")
                            {
                                this.mAddressData.Name = this.mInput_name.text;
                                this.mAddressData.Mobile = this.mInput_phone.text;
                                this.mAddressData.Address = this.mInput_address.text;
                                // The id from the server reply is stored so that a later edit can
                                // find this entry in the shared list.
                                this.mAddressData.Id = task["Id"].ToString();
                                TSingleton<GameData>.Singleton.GetShoppingAdress.data.MyShippingAddress.Add(this.mAddressData);
                                // GetWindow may return null, and such windows are skipped; found
                                // ones are refreshed so they show the new address.
                                UIShopDetailsWindow win = TSingleton<UIManager>.Singleton.GetWindow<UIShopDetailsWindow>(UIWindowType.UI_SHOP_DETAILS_WINDOW);
                                if (win != null)
                                {
                                    win.InitAddress();
                                }
                                UIMyBooksOrderWindow winOrder = TSingleton<UIManager>.Singleton.GetWindow<UIMyBooksOrderWindow>(UIWindowType.UI_MYBOOKS_ORDER_WINDOW);
                                if (winOrder != null)
                                {
                                    winOrder.Init();
                                }
                                this.SetAlertStr("地址添加成功", true);
                            }
                            else
                            {
                                LogUtils.Log(js);
                                // On failure the server's errorInfo text is shown, and passing
                                // false keeps this window open.
                                this.SetAlertStr(task["errorInfo"].ToString(), false);
                            }
                        }, true);
                    }
                }
                else
                {
                    this.SetAlertStr("填写内容不能为空,请保证填写信息正确！");
                }
            }
            else
            {
                if (this.mInput_name.text != "" && this.mInput_phone.text != "" && this.mText_Sheng.text != "" && this.mText_Shi.text != "")
                {
                    bool IsHandset = this.IsHandset(this.mInput_phone.text);
                    if (IsHandset == true)
                    {
                        //编辑收货地址
                        ResManager.Instance.SendURLData(URLS.URL_UpdateJiJianDiZhi, string.Format("NewValues={0}&ObjId={1}&StuId={2}&UserName={3}", json, GameDataManager.Instance.dizhiID, GameDataManager.Instance.GetDefsData().StudentID, GameDataManager.Instance.GetDefsData().StudentPhone), (string js) =>
                        {
                            LogUtils.Log(js);
                            JObject tasktemp = ((JObject)(JsonConvert.DeserializeObject(js)))["data"][0] as JObject;
                            JToken token = tasktemp["result"];
                            if (token.ToString() == "True")
                            {
                                LogUtils.Log(js);
                                this.mAddressData.Name = this.mInput_name.text;
                                this.mAddressData.Mobile = this.mInput_phone.text;
                                this.mAddressData.Address = this.mInput_address.text;

                                // The id comes from dizhiID, not from the reply, so the local
                                // record keeps the id that was sent as ObjId.
                                this.mAddressData.Id = GameDataManager.Instance.dizhiID.ToString();
                                // Every entry with a matching Id is replaced by this record; if
                                // none matches, the list is left unchanged.
                                for (int i = 0; i < TSingleton<GameData>.Singleton.GetShoppingAdress.data.MyShippingAddress.Count; i++)
                                {
                                    if (TSingleton<GameData>.Singleton.GetShoppingAdress.data.MyShippingAddress[i].Id == this.mAddressData.Id)
                                    {
                                        TSingleton<GameData>.Singleton.GetShoppingAdress.data.MyShippingAddress[i] = this.mAddressData;
                                    }
                                }
                                UIShopDetailsWindow win = TSingleton<UIManager>.Singleton.GetWindow<UIShopDetailsWindow>(UIWindowType.UI_SHOP_DETAILS_WINDOW);
                                if (win != null)
                                {
                                    win.InitAddress();
                                }
                                UIMyBooksOrderWindow winOrder = TSingleton<UIManager>.Singleton.GetWindow<UIMyBooksOrderWindow>(UIWindowType.UI_MYBOOKS_ORDER_WINDOW);
                                if (winOrder != null)
                                {
                                    winOrder.Init();
                                }
                                this.SetAlertStr("地址修改成功", true);
                            }
                            else
                            {
                                LogUtils.Log(js);
                                // A failed update shows a fixed message rather than server text.
                                this.SetAlertStr("地址修改失败", false);
                            }
                        }, true);
                    }
                }
                else
                {
                    this.SetAlertStr("填写内容不能为空,请保证填写信息正确！");
                }
            }
        }
        /// <summary>
        /// 判断手机是否是11位 首位是否为1
        /// </summary>
        private bool IsHandset(string phonenumber)
        {
            // Only the length and the first character are checked: "13912345678" passes, while
            // "23912345678" and "1391234567" fail with the same alert.
            if (phonenumber.Length == 11)
            {
                if (phonenumber.Substring(0, 1) == "1")
                {
                    return true;
                }
                else
                {
                    this.SetAlertStr("请输入11位手机号");
                    return false;
                }
            }
            else
            {
                this.SetAlertStr("请输入11位手机号");
                return false;
            }
        }
        /// <summary>
        /// 省市区面板
        /// </summary>
        private void OnClickSheng()
        {
            this.mObjSheSheng.SetActive(true);
            this.SetAddressData();
        }
        /// <summary>
        /// 初始化地址菜单
        /// </summary>
        private void SetAddressData()
        {
            // Opening the panel restarts at the province level: the labels show the stored names
            // and mAddressIndex returns to 0, while the stored city and district stay until a new
            // pick replaces them.
            this.mText_Sheng.text = this.mAddressData.Province;
            this.mText_Shi.text = this.mAddressData.City;
            this.mText_Qu.text = this.mAddressData.District;
            this.mAddressIndex = 0;
            this.SetItem(GameDataManager.Instance.GetShengDataList());
        }
        /// <summary>
        /// 初始化item数据
        /// </summary>
        private void SetItem(List<Address> addlist)
        {
            // Children are first collected into a list and then destroyed, so the destroy loop
            // does not index mContent's children directly.
            List<GameObject> list = new List<GameObject>();
            for (int i = 0; i < this.mContent.childCount; i++)
            {
                list.Add(this.mContent.GetChild(i).gameObject);
            }

            for (int i = 0; i < list.Count; i++)
            {
                GameObject.Destroy(list[i]);
            }
            for (int i = 0; i < addlist.Count; i++)
            {
                // Each clone gets an ItemChoiseAddress that is given this window and its Address;
                // an empty addlist leaves the panel with no rows.
                GameObject Ga = TSingleton<RPrefab>.Singleton.Instantiate(this.mObjAddName, this.mContent, "");
                Ga.SetActive(true);
                ItemChoiseAddress gID = SolreLor.WObject.Create<ItemChoiseAddress>(Ga);
                gID.InitItem(this, addlist[i]);
            }
        }
        //省市区选择确认按钮
        private void OnClickChoiseAddressOK()
        {
            // Confirm acts only once all three levels are picked (index 3); at any earlier step
            // the click does nothing and the panel stays open.
            if (this.mAddressIndex == 3)
            {
                this.mObjSheSheng.SetActive(false);
                this.mInput_shengshi.text = this.mAddressData.Province + this.mAddressData.City + this.mAddressData.District;
            }
        }
        /// <summary>
        /// Each call fills one level and advances mAddressIndex. For example, at index 0, picking a
        /// province with id "11" sets ProvinceId to "11", moves to index 1 and lists
        /// GetShengData("11").
        /// </summary>
        public void OnClickAddress(Address adr)
        {
            if (this.mAddressIndex == 0)
            {
                this.mAddressData.Province = adr.name;
                this.mAddressData.ProvinceId = adr.id;
                this.mAddressIndex = 1;
                this.mText_Sheng.text = adr.name;
                this.SetItem(GameDataManager.Instance.GetShengData(adr.id));
            }
            else if (this.mAddressIndex == 1)
            {
                this.mAddressData.City = adr.name;
                this.mAddressData.CityId = adr.id;
                this.mAddressIndex = 2;
                this.mText_Shi.text = adr.name;
                // Districts are looked up with both the province id and the city id.
                this.SetItem(GameDataManager.Instance.GetShiData(this.mAddressData.ProvinceId, this.mAddressData.CityId));
            }
            else if (this.mAddressIndex == 2)
            {
                this.mAddressData.District = adr.name;
                this.mAddressData.DistrictId = adr.id;
                this.mAddressIndex = 3;
                // The list is not rebuilt here, and at index 3 further clicks change nothing until
                // the panel is reopened.
                this.mText_Qu.text = adr.name;
            }
        }
    }
}
