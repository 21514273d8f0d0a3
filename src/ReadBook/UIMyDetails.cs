/*
 * Lets the user pick a grade and a class from two picker popups and send them. Each choose button
 * fills the picker's shared static name list with its own options and shows its popup. A popup's
 * confirm button copies the picked text into the matching label. Accept sends grade and class as
 * two user info requests, and their callback stores both labels in the current user's prefs.
 * MyDetailSelect sets a flag that decides what back does to the info window.
 */
using System;
using System.Collections.Generic;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace ReadBook
{
    public class MyDetailSelect
    {
        public bool IsSelect;
    }

    public class UIMyDetails : WWindow
    {
        private UIButtonExtension mBtnGrade;
        private Text mTextgrade;
        /// <summary>
        /// Grade names one to nine; the grade picker is given this array each time it opens.
        /// </summary>
        public static string[] CountryNamesGrader = { "一年级", "二年级", "三年级", "四年级", "五年级", "六年级", "七年级", "八年级", "九年级" };
        Transform mChoiceGrage;
        UIButtonExtension mGrageCompleteBtn;
        UIButtonExtension mGrageCancelBtn;
        Text mGraderText;

        //添加班级
        List<string> AllClass;
        UIButtonExtension mBtnAllClass;
        Transform mChoiceAllClass;
        UIButtonExtension mAllClassCompleteBtn;
        UIButtonExtension mAllClassCancelBtn;
        Text mAllClassGraderText;
        Text mAllClassText;

        private UIButtonExtension mBack;

        private UIButtonExtension mAcceptSugessage;

        //接收选择学校
        private UIMyInFoWindow MyInFowindow;

        /// <summary>
        /// Set from MyDetailSelect.IsSelect on each show and read only by OnBack.
        /// </summary>
        bool mIsSelect;
        protected override void InitUI()
        {
            base.InitUI();
            // The list must exist before GetAllClass fills it with the class names.
            AllClass = new List<string>();
            GetAllClass();
            mBtnGrade = transform.Find("parent/ChooseGender/btnGrade").GetComponent<UIButtonExtension>();
            mChoiceGrage = transform.Find("parent/ChoiceGrage");
            mGrageCompleteBtn = mChoiceGrage.Find("BG/CompleteBtn").GetComponent<UIButtonExtension>();
            mGrageCancelBtn = mChoiceGrage.Find("BG/CancelBtn").GetComponent<UIButtonExtension>();
            mGraderText = mChoiceGrage.Find("Grader/Text").GetComponent<Text>();
            mTextgrade = mBtnGrade.transform.Find("textSelect").GetComponent<Text>();

            // May be null if that window is not loaded; the accept path and OnBack check for null.
            MyInFowindow = TSingleton<UIManager>.Singleton.GetWindow<UIMyInFoWindow>(UIWindowType.UI_MYINFO_WINDOW);

            ///班级
            mBtnAllClass = transform.Find("parent/ChooseGender/btnClass").GetComponent<UIButtonExtension>();
            mChoiceAllClass = transform.Find("parent/ChoiceAllClass");
            mAllClassCompleteBtn = mChoiceAllClass.Find("BG/CompleteBtn").GetComponent<UIButtonExtension>();
            mAllClassCancelBtn = mChoiceAllClass.Find("BG/CancelBtn").GetComponent<UIButtonExtension>();
            mAllClassGraderText = mChoiceAllClass.Find("Class/Text").GetComponent<Text>();
            mAllClassText = mBtnAllClass.transform.Find("textSelect").GetComponent<Text>();

            mBack = transform.Find("parent/topTitle/btn_back").GetComponent<UIButtonExtension>();

            mAcceptSugessage = transform.Find("parent/AcceptSugessage").GetComponent<UIButtonExtension>();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            mBtnGrade.onClick.AddListener(OnClickGrade);
            mGrageCompleteBtn.onClick.AddListener(OnCompleteBtnGrader);
            mGrageCancelBtn.onClick.AddListener(OnCancelBtnGrader);
            mBack.onClick.AddListener(OnBack);
            mBtnAllClass.onClick.AddListener(OnClickAllClass);
            mAllClassCompleteBtn.onClick.AddListener(OnAllClassCompleteBtn);
            mAllClassCancelBtn.onClick.AddListener(OnAllClassCancelBtn);
            mAcceptSugessage.onClick.AddListener(OnClickAcceptSugessage);
        }

        /// <summary>
        /// 用于判断是来自于未选择学校直接进入我的详情
        /// </summary>
        protected override void AfterShow()
        {
            base.AfterShow();
            var data = mParam as MyDetailSelect;
            if(data == null)
            {
                LogUtils.LogError("MyDetailSelect is null ");
                return;
            }
            mIsSelect = data.IsSelect;
            // Both labels start at the placeholder on each show; accept and back treat that text
            // as nothing chosen.
            mTextgrade.text = StringUtils.LinkText("请选择");
            mAllClassText.text = StringUtils.LinkText("请选择");
        }

        /// <summary>
        /// 年级部分
        /// </summary>
        private void OnClickGrade()
        {
            mChoiceGrage.gameObject.SetActive(true);
            // The picker's name list is static and shared with the class picker, so it is set
            // again every time a popup opens.
            ExampleCountryNameItemGrader.CountryNames = new string[CountryNamesGrader.Length];
            ExampleCountryNameItemGrader.CountryNames = CountryNamesGrader;
        }

        /// <summary>
        /// 接收选择的年级和班级操作
        /// </summary>
        private void OnClickAcceptSugessage()
        {
            // With the info window present and both values chosen, it gets grade and class joined,
            // for example 三年级 and 5班 give 三年级5班, and this page closes; the requests below are
            // still sent after that.
            if (MyInFowindow != null && !mTextgrade.text.Equals("请选择") && !mAllClassText.text.Equals("请选择"))
            {
                MyInFowindow.SetGrade(mTextgrade.text + mAllClassText.text);
                MyInFowindow.SetActiveSchool(false);
                ToBack();
            }
            // Grade and class go out as two separate requests; nothing is sent while either label
            // still shows the placeholder.
            if (mTextgrade.text.Equals("请选择") || mAllClassText.text.Equals("请选择")) return;
            JObject json = new JObject();
            // The grade goes out as the value Utils.GetGraderIndex returns for the label text, not
            // as the text itself.
            json["Grade"] = Utils.GetGraderIndex(mTextgrade.text);
            GetInterFace(json.ToString());

            JObject json1 = new JObject();
            json1["BanName"] = mAllClassText.text;
            GetInterFace(json1.ToString());
        }

        /// <summary>
        /// 取消年级选择
        /// </summary>
        private void OnCancelBtnGrader()
        {
            mChoiceGrage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Grader确定按钮操作年级
        /// </summary>
        private void OnCompleteBtnGrader()
        {
            // Whatever text the picker shows at that moment becomes the chosen grade.
            mTextgrade.text = mGraderText.text;
            mChoiceGrage.gameObject.SetActive(false);
        }

        /// <summary>
        /// 添加班级———————————————
        /// </summary>
        private void GetAllClass()
        {
            // Builds 1班 through 50班 in order, 50 entries in all.
            for (var i = 1; i <= 50; i++)
            {
                AllClass.Add(i.ToString() + "班");
            }
        }

        /// <summary>
        /// 选择班级
        /// </summary>
        private void OnClickAllClass()
        {
            mChoiceAllClass.gameObject.SetActive(true);
            // The same shared list the grade picker uses, now filled with the 50 class names.
            ExampleCountryNameItemGrader.CountryNames = new string[AllClass.Count];
            ExampleCountryNameItemGrader.CountryNames = AllClass.ToArray();
        }

        /// <summary>
        /// 取消班级选择
        /// </summary>
        private void OnAllClassCancelBtn()
        {
            mChoiceAllClass.gameObject.SetActive(false);
        }

        /// <summary>
        /// 确定班级选择
        /// </summary>
        private void OnAllClassCompleteBtn()
        {
            mAllClassText.text = mAllClassGraderText.text;
            // Unlike the grade, the chosen class is written to the current user's prefs and saved
            // right away, before any request.
            UserPrefs.Current(SystemPrefs.Current().lastUserId).MaClassSender = mAllClassText.text;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            mChoiceAllClass.gameObject.SetActive(false);
        }

        private void GetInterFace(string value)
        {
            // Both requests share this callback, and whenever it runs it stores the grade and
            // class labels as they read at that moment, then saves the prefs.
            CommonReqUtil.ReqGetUsrInFo(value.ToString(), () =>
            {
                UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe = mTextgrade.text;
                UserPrefs.Current(SystemPrefs.Current().lastUserId).BanName = mAllClassText.text;
                UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            }
             );
        }

        /// <summary>
        /// 如果是个人中心的话 返回 个人中心  但是需要判断是不是 从未选择学校进入的
        /// </summary>
        private void OnBack()
        {
            // On the path without a chosen school, back shows the school part of the info window
            // again.
            if (mIsSelect)
            {
                MyInFowindow?.SetActiveSchool(true);
            }
            else
            {
                // Otherwise the info window gets the joined grade and class only if both were
                // chosen, and its school part is hidden either way.
                if (MyInFowindow != null && !mTextgrade.text.Equals("请选择") && !mAllClassText.text.Equals("请选择"))
                {
                    MyInFowindow.SetGrade(mTextgrade.text + mAllClassText.text);
                }
                MyInFowindow?.SetActiveSchool(false);
            }
            ToBack();

        }
    }
}
