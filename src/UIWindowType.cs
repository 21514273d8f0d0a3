/*
 * Central table of prefab paths for windows and panels, plus string keys for UI events. Each
 * property builds its path on every read by passing a root and one or more segments to
 * PathUtils.CombinePath, so a change to the root shows up on the next read. Most paths sit under
 * RPrefab.PrefabUIPath; the class-reward window uses RPrefab.PrefabCommonPath and the two debug
 * panels use RPrefab.PrefabPath. A few paths are nested: the loader and feedback panels build on
 * COMMON_PATH, and the mute-lock window reads a private name property. Nothing here loads or
 * checks an asset; the strings are only returned.
 */
using SolreLor;
using UnityEngine;
/// <summary>
/// Ui界面类型路径
/// </summary>
public static class UIWindowType
{
    /// <summary>
    /// Folder path only, not a prefab; the three common panels below append their names to it, so
    /// changing this moves all of them together.
    /// </summary>
    public static string COMMON_PATH
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Common"); }
    }
    /// <summary>
    /// 做题界面的窗口类型
    /// </summary>
    public static string ANSWER_PATH
    {
        get
        {
            // Like MAIN_PATH, this returns a folder rather than a prefab, so a caller has to
            // append a prefab name itself.
            return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Answer");
        }
    }
    /// <summary>
    /// 主界面窗口类型
    /// </summary>
    public static string MAIN_PATH
    {
        // Returns the MainContent folder, which is not the Main folder that UI_MAIN_PANEL and the
        // other main-screen paths use.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "MainContent"); }
    }
    /// <summary>
    /// 加载界面UI
    /// </summary>
    public static string UI_LOADER_PANEL
    {
        // Reads COMMON_PATH, so each access makes two CombinePath calls: one for the folder and
        // one to append the panel name.
        get { return PathUtils.CombinePath(COMMON_PATH, "UILoadingWindow"); }
    }

    /// <summary>
    /// 网络加载界面UI
    /// </summary>
    public static string UI_NET_LOADER_PANEL
    {
        get { return PathUtils.CombinePath(COMMON_PATH, "UINetLoaderPanel"); }
    }
    /// <summary>
    /// 错误反馈界面UI
    /// </summary>
    public static string UI_FEEDBACK_ERROR
    {
        get { return PathUtils.CombinePath(COMMON_PATH, "FeedbackError"); }
    }
    /// <summary>
    /// 当堂奖励界面
    /// </summary>
    public static string UI_CLASS_REWARD
    {
        // Rooted at RPrefab.PrefabCommonPath, not PrefabUIPath, so it moves with that root and is
        // unaffected if the UI root changes.
        get { return PathUtils.CombinePath(RPrefab.PrefabCommonPath, "ClassReward"); }
    }
    //-----------------------Old-----------------------------------
    /// <summary>
    /// 检测更新提示UI界面
    /// </summary>
    public static string UI_CHECK_UPDATE_WINDOW
    {
        // Folder and prefab name are passed as one segment with a forward slash inside, so that
        // separator comes from the literal, not from CombinePath; the same holds for every
        // slash-style path that follows.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Old/CheckUpdatePanel"); }
    }
    /// <summary>
    /// 登录界面新的
    /// </summary>
    public static string UI_LOGIN_WINDOW
    {
        // The Old folder holds this and the update prompt above; both still use PrefabUIPath as
        // their root.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Old/LoginPanel"); }
    }

    /// <summary>
    /// 主界面_课程界面
    /// </summary>
    public static string UI_MAIN_PANEL
    {
        // Sits in the same Main folder as UI_MAIN_MENU_WINDOW below; the two differ only in prefab
        // name and are not interchangeable.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Main/UIMainPanel"); }
    }
    /// <summary>
    /// 主界面_课程界面Window
    /// </summary>
    public static string UI_MAIN_MENU_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Main/UIMainMenuTabWindow"); }
    }

    /// <summary>
    /// 我的界面
    /// </summary>
    public static string UI_MINE_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Main/UIMinePanel"); }
    }
    /// <summary>
    /// 登录注册界面Window
    /// </summary>
    public static string UI_LOGININTERFACE_WINDOW
    {
        // One of several Login-folder prefabs alongside UI_REGISTER_INFO_WINDOW, UI_BIND_WINDOW
        // and UI_REGISTERGUIDE; moving that folder means updating all four strings.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Login/UILoginInterfaceWindow"); }
    }
    /// <summary>
    /// 每日任务界面
    /// </summary>
    public static string UI_DAILY_TASKS_WINDOW
    {
        // The Sign folder also holds the _NEW daily tasks window, the sign-in window and the sign
        // book content window.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Sign/UIDailyTasksWindow"); }
    }

    /// <summary>
    /// 每日新的
    /// </summary>
    public static string UI_DAILY_TASKS_WINDOW_NEW
    {
        // A separate prefab from UI_DAILY_TASKS_WINDOW in the same Sign folder; both properties
        // remain, and the caller picks which path to use.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Sign/UIDailyTasksWindowNew"); }
    }
    /// <summary>
    /// 讨论交流界面
    /// </summary>
    public static string UI_LESSON_DISCUSS_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Main/UILessonDiscussPanel"); }
    }
    /// <summary>
    /// 网页专用界面专用
    /// </summary>
    public static string WEB_COMMON_PANEL
    {
        // First of the Web-folder panels; the URL, pay, detail, share, live, pay-detail and path
        // panels below each point at their own prefab in that folder.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebCommonPanel"); }
    }
    /// <summary>
    /// 课程购买界面新的
    /// </summary>
    public static string UI_LESSONSU_BUY_WINDOW
    {
        // Distinct from UI_LESSON_BUY_WINDOW further down: this one resolves to
        // UILessonsubBuyWindow, that one to UILessonBuyWindow, both in the Lesson folder.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Lesson/UILessonsubBuyWindow"); }
    }
    /// <summary>
    /// 我的书籍_订单界面
    /// </summary>
    public static string UI_MYBOOKS_ORDER_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Pay/UIMyBooksOrderWindow"); }
    }
    /// <summary>
    /// 课程 : 试听视频
    /// </summary>
    public static string UI_LESSON_AUDITION_VIDEO_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Video/UILessonAuditionVideoWindow"); }
    }
    /// <summary>
    /// 课程 :  课程购买
    /// </summary>
    public static string UI_LESSON_BUY_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Lesson/UILessonBuyWindow"); }
    }
    /// <summary>
    /// 课程 :  电子书Window
    /// </summary>
    public static string UI_LESSON_BOOKS_WINDOW
    {
        // The Book folder holds this, the detail, study plan, read plan, optional book and cart
        // windows.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Book/UILessonBooksWindow"); }
    }
    /// <summary>
    /// 课程 :  电子书详情
    /// </summary>
    public static string UI_LESSON_DETAIL_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Book/UILessonDetailWindow"); }
    }
    /// <summary>
    /// 课程 :  超值学习计划
    /// </summary>
    public static string UI_LESSON_STUDY_PLAN_WINDOW
    {
        // The segment is used exactly as written; nothing here checks that an asset exists at the
        // returned path, so its spelling must match the prefab's file name.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Book/UILessonStudyPlanWinodw"); }
    }
    /// <summary>
    /// 我的_个人信息
    /// </summary>
    public static string UI_MYINFO_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIMyInFoWindow"); }
    }
    /// <summary>
    /// 我的详情
    /// </summary>
    public static string UI_MY_DETAIL
    {
        // Same Setting folder as UI_MYINFO_WINDOW above; only the final name differs, UIMyDetails
        // versus UIMyInFoWindow.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIMyDetails"); }
    }
    /// <summary>
    /// 每日打卡签到
    /// </summary>
    public static string UI_SIGN_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Sign/UISignWindow"); }
    }
    /// <summary>
    /// 每日打卡之排名界面
    /// </summary>
    public static string UI_RANK_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Rank/UIRankWindow"); }
    }
    /// <summary>
    /// 分享
    /// </summary>
    public static string UI_Share_WINDOW
    {
        // Differs from UI_SHARE_WINDOW_TYPE and UI_SHARE_SDK_WINDOW only in the last segment; all
        // three live in the Share folder.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Share/UIShareWindow"); }
    }
    /// <summary>
    /// 进度分享
    /// </summary>
    public static string UI_SHARE_WINDOW_TYPE
    {
        // Resolves to Share/UIShareWindowTipe; the final segment is taken as written and has to
        // track the asset's name.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Share/UIShareWindowTipe"); }
    }
    /// <summary>
    /// 分享到第三方
    /// </summary>
    public static string UI_SHARE_SDK_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Share/UIShareSDKWindow"); }
    }
    /// <summary>
    /// 我的作业
    /// </summary>
    public static string UI_MY_HOME_WORK_WINDOW
    {
        // HomeWork is the folder shared by the homework, thinking, submit, excellent-show, reading
        // message, book detail, xiuchang and both adjust windows, all built the same way.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UIMyHomeWorkWindow"); }
    }
    /// <summary>
    /// 学文具
    /// </summary>
    public static string UI_SHOP_WINDOW
    {
        // Shop folder; the shop details and address windows below are its siblings.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Shop/UIShopWindow"); }
    }
    /// <summary>
    /// 我的思考题
    /// </summary>
    public static string UI_MY_THINK_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UIMyThinkWindow"); }
    }
    /// <summary>
    /// 注册和修改信息界面
    /// </summary>
    public static string UI_REGISTER_INFO_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Login/UIRegisterInfoWindow"); }
    }
    /// <summary>
    /// 课程订单信息界面
    /// </summary>
    public static string UI_LESSON_ORDER_INFO_WINDOW
    {
        // Each Setting path repeats the literal Setting/ prefix in its own getter, so moving that
        // folder means editing every one of them.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UILessonOrderInformationWindow"); }
    }
    /// <summary>
    /// 建议界面
    /// </summary>
    public static string UI_SUGGERSTION_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UISuggestionsWindow"); }
    }
    /// <summary>
    /// 设置主界面
    /// </summary>
    public static string UI_SETUP_MAIN_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UISetUpMainWindow"); }
    }
    /// <summary>
    /// 护眼提醒界面
    /// </summary>
    public static string UI_EYE_PROTECTION_WINDOW
    {
        // The Protection folder holds four prefabs: this one, the guardian time window and the set
        // and input guardian password windows. It is a different prefab from UI_EYESHIELD_WINDOW.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Protection/UIEyeprotectionWindow"); }
    }
    /// <summary>
    /// 家长监督界面界面
    /// </summary>
    public static string UI_GUARDIAN_TIME_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Protection/UIGuardianTimeWindow"); }
    }
    /// <summary>
    /// 设置家长密码
    /// </summary>
    public static string UI_SETGUARDIANPWD_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Protection/UISetGuardianPWDWindow"); }
    }
    /// <summary>
    /// 输入家长密码
    /// </summary>
    public static string UI_INPUTGUARDIANPWD_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Protection/UIInputGuardianPWDWindow"); }
    }
    /// <summary>
    /// 拍照的窗口
    /// </summary>
    public static string UI_TAKE_PHOTO_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UITakePhotoWindow"); }
    }
    /// <summary>
    /// 提交作业的窗口
    /// </summary>
    public static string UI_SUBMIT_HOMEWORK_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UISubmitHomeworkWindow"); }
    }
    /// <summary>
    /// 登录激活码界面
    /// </summary>
    public static string UI_LOGIN_VIP_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UILoginVipCardinfoWindow"); }
    }
    /// <summary>
    /// 二维码扫码界面
    /// </summary>
    public static string UI_QRCODE_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIQRCodeWindow"); }
    }
    /// <summary>
    /// 文具详情
    /// </summary>
    public static string UI_SHOP_DETAILS_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Shop/UIShopDetailsWindow"); }
    }
    /// <summary>
    /// 课程视频界面
    /// </summary>
    public static string UI_LESSON_VIDEO_WINDOW
    {
        // Differs from UI_LESSON_AUDITION_VIDEO_WINDOW, UI_VIDEO_PLAYER_WINDOW and
        // UI_FREEZONE_VIDEO_WINDOW; the last of these lives in the Lesson folder rather than
        // Video.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Video/UILessonVideoWindow"); }
    }
    /// <summary>
    /// 精彩展示界面
    /// </summary>
    public static string UI_EXCELLENT_SHOW_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UIExcellentShowWindow"); }
    }
    /// <summary>
    /// 签到书详情
    /// </summary>
    public static string UI_SIGN_BOOK_CONTENT_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Sign/UISignBookContentWindow"); }
    }
    /// <summary>
    /// 阅读之阅读计划界面
    /// </summary>
    public static string UI_READ_PLAN_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Book/UIReadPlanWindow"); }
    }
    /// <summary>
    /// 音频列表界面
    /// </summary>
    public static string UI_AUDIO_LIST_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Audio/UIAudioListWindow"); }
    }
    /// <summary>
    /// 音频播放界面
    /// </summary>
    public static string UI_AUDIO_PAYER_WINDOW
    {
        // UI_AUDIO_PLAYERS_WINDOW points at UIAudioPayerWindowNew in the same Audio folder; this
        // property resolves to UIAudioPayerWindow without the suffix.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Audio/UIAudioPayerWindow"); }
    }
    /// <summary>
    /// 修改单一信息
    /// </summary>
    public static string UI_CHANGE_SINGLE_INFO_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIChangesingleinfoWindow"); }
    }
    /// <summary>
    /// 文具地址界面
    /// </summary>
    public static string UI_SHOP_ADDRESS_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Shop/UIShopAddressWindow"); }
    }
    /// <summary>
    /// 答题之检查答案界面
    /// </summary>
    public static string UI_REVIEW_ANSWER_WINDOW
    {
        // Question folder; the answer page, detail, end and history windows sit beside this one
        // and the histogram window.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Question/UIReviewAnswerWindow"); }
    }
    /// <summary>
    /// 答题之检查柱状图界面
    /// </summary>
    public static string UI_REVIEW_HISTOGRAM_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Question/UIReviewHistogramWindow"); }
    }
    /// <summary>
    /// 阅读之留言界面
    /// </summary>
    public static string UI_READ_SUBVIEW_LIUYAN_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UIReadsubViewliuyanWindow"); }
    }
    /// <summary>
    /// 阅读之书详情界面
    /// </summary>
    public static string UI_READ_SUBOOK_DETAIL_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UIReadsubBookdetailWindow"); }
    }
    /// <summary>
    /// 课程聊天室界面
    /// </summary>
    public static string UI_LESSON_CHAR_ROOM_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Lesson/UILessonChatRoomWindow"); }
    }
    /// <summary>
    /// 课程视频提问界面
    /// </summary>
    public static string UI_LESSON_VIDEO_PROBLEM_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Video/UILessonVideoProblemWindow"); }
    }
    /// <summary>
    /// 我的作业之秀场界面
    /// </summary>
    public static string UI_MY_HOME_WORK_XIUCHANG_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/UIMyHomeWorkXiuChangWindow"); }
    }

    /// <summary>
    /// 暑期活动
    /// </summary>
    public static string UI_VACATION_ACTIVITIES_WINDOW
    {
        // The Course folder is used only by this property and UI_SELECTED_COURSE_WINDOW.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Course/UIVacationActivitiesWindow"); }
    }
    /// <summary>
    /// 精选课程界面
    /// </summary>
    public static string UI_SELECTED_COURSE_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Course/UISelectedCourseWindow"); }
    }
    /// <summary>
    /// 加载临时界面
    /// </summary>
    public static string UI_LOADING_TEMP_WINDOW
    {
        // Lives in Main next to UI_MAIN_PANEL and the menu window, not under Common with the other
        // loading panels.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Main/LoadingTempWindow"); }
    }
    /// <summary>
    /// 视频全屏播放器
    /// </summary>
    public static string UI_VIDEO_PLAYER_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Video/VideoPlayerWindow"); }
    }
    /// <summary>
    /// 拼团页面
    /// </summary>
    public static string UI_ADDITIVE_GROUP_WINDOW
    {
        // The Pay folder also holds the lesson select, pay order and book order windows.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Pay/UIAdditiveGroupWindow"); }
    }
    /// <summary>
    /// 网页URL界面
    /// </summary>
    public static string UI_WEB_URL_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebUrlPanel"); }
    }
    /// <summary>
    /// 网页URLpay界面
    /// </summary>
    public static string UI_WEB_PAY_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebPayPanel"); }
    }
    /// <summary>
    /// 网页URLdetail界面
    /// </summary>
    public static string UI_WEB_DETAIL_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebDetailPanel"); }
    }
    /// <summary>
    /// 网页Share界面
    /// </summary>
    public static string UI_WEB_SHARE_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebSharePanel"); }
    }
    /// <summary>
    /// 网页Live界面
    /// </summary>
    public static string UI_WEB_LIVE_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebLivePanel"); }
    }
    /// <summary>
    /// 课程补充选择界面
    /// </summary>
    public static string UI_LESSON_SELECT_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Pay/UILessonSelectWindow"); }
    }
    /// <summary>
    /// 选课订单界面
    /// </summary>
    public static string UI_PAY_ORDER_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Pay/UIPayOrderWindow"); }
    }
    /// <summary>
    /// 网页URLpayDetail界面
    /// </summary>
    public static string UI_WEB_PAY_DETAIL_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebPayDetailPanel"); }
    }
    /// <summary>
    /// 网页Path界面
    /// </summary>
    public static string UI_WEB_PATH_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Web/WebPathPanel"); }
    }
    /// <summary>
    /// 宝箱界面
    /// </summary>
    public static string UI_UIREWARD_BOX_WINDOW
    {
        // Reaches the Common folder by a slash in the segment instead of through COMMON_PATH, so
        // it does not follow COMMON_PATH if that property changes.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Common/UIRewardBox"); }
    }
    /// <summary>
    /// 自选书单窗口
    /// </summary>
    public static string UI_OPTIONAL_BOOK_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Book/UIOptionalBookWindow"); }
    }
    /// <summary>
    /// 购物车窗口
    /// </summary>
    public static string UI_BUY_CAR_WINDOW
    {
        // Sits in the Book folder with the lesson book and optional book windows, not with the
        // Shop or Pay paths.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Book/UIBuyCarWindow"); }
    }
    /// <summary>
    /// 消息中心
    /// </summary>
    public static string UI_UIMESSAGE_CENTER
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIMessageCenter"); }
    }
    /// <summary>
    /// 消息详情
    /// </summary>
    public static string UI_UIMESSAGE_DETAILS
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIMessageNewsDetails"); }
    }
    /// <summary>
    /// 积分详情
    /// </summary>
    public static string UI_UIINTERAL_DETAILS
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIIntegralDetails"); }
    }
    /// <summary>
    /// 绑定小窗口
    /// </summary>
    public static string UI_BIND_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Login/UIBindWindow"); }
    }
    /// <summary>
    /// 视频游戏界面
    /// </summary>
    public static string UI_VIDEO_PANEL
    {
        // Also under Common by literal path, like UI_UIREWARD_BOX_WINDOW and UI_DESCRIPTIONWINDOW.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Common/VideoPanel"); }
    }
    /// <summary>
    /// 消息通知
    /// </summary>
    public static string UI_NOTIFICATION
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Setting/UIMessageNotification"); }
    }
    /// <summary>
    /// 回答问题的界面
    /// </summary>
    public static string UI_ANSWER_PAGE
    {
        // Question/UIAnswerPageWindow is separate from ANSWER_PATH, which points at an Answer
        // folder rather than Question.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Question/UIAnswerPageWindow"); }
    }
    /// <summary>
    /// 作业预览
    /// </summary>
    public static string UI_ANSWER_DETAIL
    {
        // The final segment, UIAnsweDetailWindow, is matched as written, and the same holds for
        // UIAnsweEndWindow and UIReviewHistoyWindow below.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Question/UIAnsweDetailWindow"); }
    }
    /// <summary>
    /// 作业通知界面
    /// </summary>
    public static string UI_ANSWER_END
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Question/UIAnsweEndWindow"); }
    }
    /// <summary>
    /// 作业历史界面
    /// </summary>
    public static string UI_REVIEW_HISTORY
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Question/UIReviewHistoyWindow"); }
    }
    /// <summary>
    /// 注册引导界面
    /// </summary>
    public static string UI_REGISTERGUIDE
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Login/UIRegisterGuideWindow"); }
    }
    /// <summary>
    /// 积分说明界面
    /// </summary>
    public static string UI_DESCRIPTIONWINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Common/UIntegralDescriptionWindow"); }
    }
    /// <summary>
    /// 调整图片界面
    /// </summary>
    public static string UI_ADJUST_IMG_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/AdjustImageWindow"); }
    }

    /// <summary>
    /// Sibling of UI_ADJUST_IMG_WINDOW in HomeWork; only the prefab name differs.
    /// </summary>
    public static string UI_ADJUST_MindMap_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "HomeWork/AdjustMindMapWindow"); }
    }
    /// <summary>
    /// 新音频播放界面
    /// </summary>
    public static string UI_AUDIO_PLAYERS_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Audio/UIAudioPayerWindowNew"); }
    }
    /// <summary>
    /// 顶上挤人界面新的
    /// </summary>
    public static string UI_REPLACEDEVICE
    {
        // Two device-replacement paths exist: this one ends in ReplaceDeviceWindow,
        // UI_REPLACEDEVICEWINDOW ends in UIReplaceDeviceWindow; picking the wrong property yields
        // the other prefab's path.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Video/ReplaceDeviceWindow"); }
    }
    /// <summary>
    /// 顶上挤人
    /// </summary>
    public static string UI_REPLACEDEVICEWINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Video/UIReplaceDeviceWindow"); }
    }
    /// <summary>
    /// 体验
    /// </summary>
    public static string UI_EXPERIENCEWINDOW
    {
        // The Experience folder is used by this property alone.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Experience/UIExperienceWindow"); }
    }

    /// <summary>
    /// 静态锁
    /// </summary>
    private static string UI_MUTE_LOCK_NAME
    {
        get
        {
            // Private, so outside code reaches it only through UI_MUTE_LOCK_WINDOW; it is a bare
            // prefab name with no folder.
            return "UIMuteLockAndroidPanel";
        }
    }
    public static string UI_MUTE_LOCK_WINDOW
    {
        get
        {
            // Passes the folder and the name as separate segments, as UIItemType does, leaving the
            // join between them to CombinePath.
            return PathUtils.CombinePath(RPrefab.PrefabUIPath, "MuteLock", UI_MUTE_LOCK_NAME);
        }
    }

    /// <summary>
    /// 切换服务器
    /// </summary>
    public static string UI_SWITCH_SERVER_WINDOW
    {
        // Uses RPrefab.PrefabPath rather than the UI root; it and UI_SIMULATE_MSG_WINDOW are the
        // only paths here in a Debug folder.
        get { return PathUtils.CombinePath(RPrefab.PrefabPath, "Debug/SwitchServerPanel"); }
    }
    /// <summary>
    /// 模拟短息
    /// </summary>
    public static string UI_SIMULATE_MSG_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabPath, "Debug/SimulateMsgPanel"); }
    }

    /// <summary>
    /// 护眼UI
    /// </summary>
    public static string UI_EYESHIELD_ICON_WINDOW
    {
        // No subfolder: the prefab sits directly under RPrefab.PrefabUIPath, as does
        // UI_EYESHIELD_WINDOW.
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "EyeshieldIconPanel");}
    }
    /// <summary>
    /// 护眼界面
    /// </summary>
    public static string UI_EYESHIELD_WINDOW
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "EyeshieldPanel");}
    }
    /// <summary>
    /// 课程: 免费课程
    /// </summary>
    public static string UI_FREE_LESSON_WINDOW {
        get {
            // Window and panel share a summary but are separate prefabs, UIFreeLessonWindow and
            // UIFreeLessonPanel.
            return PathUtils.CombinePath (RPrefab.PrefabUIPath, "Lesson/UIFreeLessonWindow");
        }
    }
    /// <summary>
    /// 课程: 免费课程
    /// </summary>
    public static string UI_FREE_LESSON_PANEL {
        get {
            return PathUtils.CombinePath (RPrefab.PrefabUIPath, "Lesson/UIFreeLessonPanel");
        }
    }
    /// <summary>
    /// 课堂: 更多课程
    /// </summary>
    public static string UI_FREE_MORE_PANEL {
        get {
            return PathUtils.CombinePath (RPrefab.PrefabUIPath, "Lesson/UIFreeMorePanel");
        }
    }
    /// <summary>
    /// 课程: 免费课程详情
    /// </summary>
    public static string UI_FREE_LESSON_DETAIL_WINDOW {
        get {
            return PathUtils.CombinePath (RPrefab.PrefabUIPath, "Lesson/UIFreeLessonDetailWindow");
        }
    }
    /// <summary>
    /// 课程: 免费专区视频播放器
    /// </summary>
    public static string UI_FREEZONE_VIDEO_WINDOW {
        get {
            // Lesson folder, not Video, unlike the other video players here.
            return PathUtils.CombinePath (RPrefab.PrefabUIPath, "Lesson/UIFreeZoneVideoWindow");
        }
    }
    /// <summary>
    /// 账号管理
    /// </summary>
    public static string UI_ACCOUNT_WINDOW {
        get {
            return PathUtils.CombinePath (RPrefab.PrefabUIPath,"Setting/UIAccountWindow");
        }
    }
    /// <summary>
    /// 永久注销
    /// </summary>
    public static string UI_MPDESTRY_WINDOW {
        get {
            return PathUtils.CombinePath (RPrefab.PrefabUIPath,"Setting/UIMPDestryWindow");
        }
    }
    /// <summary>
    /// 账号注销
    /// </summary>
    public static string UI_ACCOUNT_CONFIRM_WINDOW {
        get {
            // Resolves to UIAccuntConfirmWindow as spelled; the account, destroy and confirm
            // windows all share the Setting folder.
            return PathUtils.CombinePath (RPrefab.PrefabUIPath,"Setting/UIAccuntConfirmWindow");
        }
    }
    /// <summary>
    /// 顶部音乐播放界面
    /// </summary>
    public static string UI_AUDIOPLAYER_PANEL
    {
        get { return PathUtils.CombinePath(RPrefab.PrefabUIPath, "Audio/AudioPlayerPanel"); }
    }
    /// <summary>
    /// Unlike the paths above, these are plain fields, not getters, and since they are not readonly
    /// any code can reassign them.
    /// </summary>
    public static string KEY_PAUSE_VIDEO = "key_pause_video";       // 暂停视频
    /// <summary>
    /// Values are plain strings; referring to the fields instead of retyping the text keeps sender
    /// and receiver on the same key, including mixed case such as key_Play_video.
    /// </summary>
    public static string KEY_PLAY_VIDEO = "key_Play_video";         // 播放视频
    public static string KEY_REST_VIDEO = "key_Rest_video";        // 重置视频
    public static string KEY_STOP_VIDEO = "key_Stop_video";        // 停止视频
    /// <summary>
    /// The only const key: its value is compiled into each caller and can serve as a switch case
    /// label, which the static string fields cannot.
    /// </summary>
    public const string KEY_REST_QUESTION = "key_Rest_question";         // 重置问题
    public static string WX_LOGIN_RESULT = "wx_login_result";//微信登录的Event，
    public static string KEY_UPDATE_MYCOURSES = "key_update_mycourse";//刷新我的课程
    public static string KEY_UPDATE_BOOKS = "key_update_books";//刷新我的书
    public static string KEY_UPDATE_BOOKS_ITEM = "key_update_books_item";//刷新我的书Item
    public static string KEY_UPDATE_BOOKINFO_DETAIL = "key_update_bookinfo_detail";//刷新我的书籍详情
    /// <summary>
    /// The two _END keys differ from KEY_UPDATE_BOOKINFO_DETAIL only by suffix, so each is a
    /// separate event name rather than a variant of the same one.
    /// </summary>
    public static string KEY_UPDATE_BOOKINFO_DETAIL_END = "key_update_bookinfo_detail_end";//刷新我的书籍详情    最后100%      关闭
    public static string KEY_UPDATE_BOOKINFO_DETAIL_WACTH_END = "key_update_bookinfo_detail_wacht_end";//刷新我的书籍详情    最后100%      更新留言列表
}
