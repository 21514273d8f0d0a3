/*
 * Declares the shared contracts and enumerations for the SolreLor framework and the ReadBook app.
 * The adapter interfaces keep native-platform calls, networking, window roots, toasts, loaders,
 * dialogs, window animation, media playback and resource loading separate from whatever implements
 * them. Single-method hooks cover app pause, per-frame and late-frame calls, and a subscription
 * pair covers data changes. There is no logic here: every member is an interface member, an enum
 * constant or a plain struct field. Several enums pin explicit integer values, and those values
 * matter wherever the constants are stored or compared as numbers.
 */
using SolreLor;
using LitJson;
using System;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Bridges to the native host: safe-area insets through IsIpx and the four edge values, session
    /// strings, host addresses, lifecycle callbacks, and photo picking. SeletePhoto and
    /// OnPhotoCallBack have the same signatures as IPhotoPicker's members, but this interface does
    /// not inherit IPhotoPicker, so an implementer of one cannot be passed as the other.
    /// </summary>
    public interface INativeAdapter {
        string GetMethodName();
        bool IsIpx();
        int GetIpxTopValue();
        int GetIpxBottomValue();
        int GetIpxLeftValue();
        int GetIpxRightValue();
        string GetSource();
        string GetToken();
        string GetUUID();
        string GetHost();
        string GetAPIVersion();
        /// <summary>
        /// The only property on the adapter and the only host setting with a setter; every other
        /// host value is read through a Get method.
        /// </summary>
        HostType CurrentHostType { get; set; }
        string GetWSHost();
        string GetProxy();
        void OnUnityInitComplete();
        void OnUnityInitFailed();
        void OpenHybird(string hybirdUrl);
        void OpenNativeWeb(string url);
        void SetToken(string token);
        string GetSystemName();
        void OnHostIpChanged(string ip);
        bool IsOnline();
        void SetPhotoAllowEdting(bool allow);
        void SeletePhoto(Action<string[]> finishAction, Action<int> failAction, bool multiselect);
        void OnPhotoCallBack(JsonData data);
    }

    /// <summary>
    /// OnParse and OnToast are settable delegates, so whoever holds the adapter can replace the
    /// handlers. SendMessage and SendMessageJson take the same arguments, including a host given on
    /// each call.
    /// </summary>
    public interface INetWorkAdapter
    {
        Action<JsonData,bool> OnParse { get; set; }
        Action<string> OnToast { get; set; }
        void SendMessage(BaseMsgPak msg, CallBackClass callback,string host);
        void SendMessageJson(BaseMsgPak msg, CallBackClass callback, string host);
    }

    /// <summary>
    /// Gives access to the UI root's GameObject, canvas, scaler, raycaster, event system and named
    /// layer transforms, plus root setup and the IpxSetting step.
    /// </summary>
    public interface IWindowRootAdapter
    {
        GameObject GetGameObject();
        void InitWindowRoot();//root
        void IpxSetting();
        Canvas GetCanvas();//canvas
        UnityEngine.UI.CanvasScaler GetCanvasScaler();//canvasscaler
        UnityEngine.UI.GraphicRaycaster GetGraphicRaycasterl();//raycaster
        UnityEngine.EventSystems.EventSystem GetEventSystem();//eventsystem
        Transform GetWindowTop();
        Transform GetWindowTopest();
        Transform GetEventMask();
        bool IsEventSystemEnabled();
    }
    /// <summary>
    /// AppPause, Update and LateUpdate each sit in their own interface, so a type can take any one
    /// of these hooks without the others.
    /// </summary>
    public interface IAppEvent
    {
        void AppPause(bool bpause);
    }
    public interface IUpdateInterface
    {
        void Update();
    }
    public interface ILateUpdateInterface
    {
        void LateUpdate();
    }
    /// <summary>
    /// The toast, net loader and dialog adapters all declare OnInitUI(Transform) and GetPath(), but
    /// they share no base interface.
    /// </summary>
    public interface IToastAdapter
    {
        void OnInitUI(Transform transform);
        void OnShow(ToastData message);

        Transform GetParent();
        string GetPath();
    }
    public interface INetLoaderAdapter
    {
        void OnInitUI(Transform transform);
        void OnShow();

        string GetPath();
    }
    public interface IDialogBoxAdapter
    {
        void OnInitUI(Transform transform);
        /// <summary>
        /// The three actions are passed in confirm, cancel, close order, so an implementation must
        /// bind them in the same order.
        /// </summary>
        void OnAddEvent(UnityEngine.Events.UnityAction onConfirm, UnityEngine.Events.UnityAction onCancel, UnityEngine.Events.UnityAction onClose);
        void OnOpen(DialogBoxData message);
        string GetPath();
    }

    public interface IMessageHandler
    {
        /// <summary>
        /// Takes the BestHTTP request together with an untyped payload and returns a bool.
        /// </summary>
        bool Process(BestHTTP.HTTPRequest req, object data);
    }

    public interface IAnimationAdapter
    {
        void Init(WWindow window);
        bool Hiding();
        /// <summary>
        /// Show and Hide each take an Action&lt;bool&gt; and a plain Action.
        /// </summary>
        void Show(Action<bool> after, Action finished);
        void Hide(Action<bool> after, Action finished);

        /// <summary>
        /// checkType defaults to true; C# puts default argument values into each call site, so
        /// changing this default needs callers recompiled.
        /// </summary>
        bool HaveBackground(bool checkType = true);
        void FadeInBackground();
        void FadeOutBackground();
    }
    public interface IResourceAdapter
    {
        /// <summary>
        /// Init takes a completion action. UnLoadResources takes no arguments, while UnLoadResource
        /// names one bundle.
        /// </summary>
        void Init(Action completeAction);
        UnityEngine.Object LoadResource(string resourceFile, Type systemTypeInstance, string suffix);
        void UnLoadResources();
        void UnLoadResource(string bundleName);
    }
    public interface Subcribe
    {
        void OnDataChanged(object data);
    }
    /// <summary>
    /// Extends Subcribe, so an implementer must provide both OnDataChanged and OnDataClear(Type).
    /// </summary>
    public interface SubcribeClear : Subcribe
    {
        void OnDataClear(Type type);
    }
}

namespace SolreLor
{
    public enum NativeCommonType
    {
        Heigh = 0,
        Normal = 1,
        Immediately = 2,
    }

    /// <summary>
    /// NONE is -1 and UNKONW_ERROR is 0. The members after it count up implicitly, so CONFIRM is 1
    /// and UPDATE_RETRY is 9. WEIXIN_AUTH_BEGIN restarts at 1024, which puts
    /// TEXT_INFO_NO_CODE_ERROR at 1042. Inserting a member shifts every implicit value that follows
    /// it.
    /// </summary>
    public enum TEXT_TYPE
    {
        NONE = -1,
        UNKONW_ERROR = 0,
        CONFIRM,
        CANCEL,

        NETWORK_ERROR,
        COMING_SOON,
        WAIT_SERVER_RSP,

        DOWNLOADING,
        NEED_UPDATE,
        UPDATE_FAILED,
        UPDATE_RETRY,

        WEIXIN_AUTH_BEGIN = 1024,
        WEIXIN_AUTH_ALREADY,
        WEIXIN_AUTH_SUCCESS,
        WEIXIN_AUTH_FAIL,
        WEIXIN_AUTH_INFO,

        WEIXIN_USER_SUCCESS,
        WEIXIN_USER_FAIL,
        WEIXIN_USER_INFO,

        WEIXIN_PROCESS_END,
        WEIXIN_CLIENT_INVALID,
        WEIXIN_WAITING,

        TEXT_INFO_LOGIN_BIND_TITLE,
        TEXT_INFO_LOGIN_TITLE,
        TEXT_INFO_LOGIN_SUCC,
        TEXT_INFO_LOGIN_BIND_BTN,
        TEXT_INFO_LOGIN_BTN,
        TEXT_INFO_CANCEL_BTN,
        TEXT_INFO_TOURIST,
        TEXT_INFO_NO_CODE_ERROR,


    }
}

namespace SolreLor.DownLoad
{
    public enum DownLoadType
    {
        Texture,
        Audio,
        File,
    }
}

namespace ReadBook
{
    #region interface
    public interface CourseDetailAniInterface
    {
        Vector3 GetStartPos();
    }
    #endregion
    public enum OpentionType
    {
        NONE,
        QUSTION,//问题
        OPTION,//课外
    }
    /// <summary>
    /// Values are implicit from NONE = 0, so VEDIO is 1 and COURSEKIT is 13.
    /// </summary>
    public enum SHOWTYPE
    {
        //枚举topBar和moduleBar 上的类型
        NONE = 0,
        VEDIO,//视频
        LIVE,//直播
        MIDTERM,//归档
        REVIEW,//复习
        ALLREAD,//全书通读
        MASTERVIDEO,//大师课
        TEACHERSVIDEO,//特训课
        SOLUTIONVIDEO,//解决方案
        DISCUSSION,//晚自习
        MYTELLSTORY,
        SCHOOLLIVE,
        MASTER,
        COURSEKIT,
    }

    public enum HOMETYPE
    {
        NONE = 0,
        VEDIO,
        IMAGE,
        AUDIO,
        TEXT,
        INPUT,
        BTN,
        TITLE1,
        TITLE2,
    }

    public interface IPhotoPicker
    {
        void SeletePhoto(Action<string[]> finishAction, Action<int> failAction, bool multiselect);
        void OnPhotoCallBack(JsonData data);
    }

    #region serialize

    /// <summary>
    /// Lets a type write itself through a LitJson JsonWriter.
    /// </summary>
    public interface IWSData
    {
        void Format(JsonWriter writer);
    }
    #endregion

	#region  General enum
	/// <summary>
	/// NONE is declared last with value 2, so default(GenderSelect) is MAN, not NONE.
	/// </summary>
	public enum GenderSelect
    {
        MAN,
        GIRL,
        NONE
    }

	public enum SceneceIndex
	{
		NONE,
		HOMEPAGE,
		ChOOSESCHOOL,
		ChOOSEGENDER,
	}

    /// <summary>
    /// Numbering starts at 1 with no zero member, so default(SCORETYPE) matches no named constant.
    /// The same holds for CategoryType, COURSETYPE, ORDERSOURCETYPE, KINDTYPE, LOGINTYPE,
    /// RewardType and ToastErrorLevel.
    /// </summary>
    public enum SCORETYPE
    {
        GeneralizationScore = 1,//概括力
        InferScore = 2,//推理力
        FeelScore = 3,//感受力
        AppreciateScore = 4,//文学鉴赏力
    }

    public enum CategoryType
    {
        COURSETYPE = 1,
        SYSTEMNOTIFICATION = 2,
        JOBNOTIFICATIONob = 3
    }


    /// <summary>
    /// Values jump from OPTIONAL = 5 to ACTIVE = 9, so 6 to 8 have no name.
    /// </summary>
    public enum COURSETYPE
    {

        BANNER = 1,//banner
        EXPERIENCE = 2,//sense
        PROMOTION = 3,//advanced
        SYSTEM = 4,//procedural
        OPTIONAL = 5,//optional
        ACTIVE = 9,//promotion
    }

    public enum BANNERTYPE
    {
        NONE = 0,
        MINPARM = 1,
        APP = 2,
        WEB = 3
    }

    public enum ORDERSOURCETYPE
    {
        APPBUY = 1,
        CHANNELBUY = 2,
        PUBLICWX = 3,
        WXPRROGARAM = 4,
        MYSYSTEM = 5,
        DISTRIBUTIONREADBOOK = 6,
        DISTRIBUTIONSCHOOL = 7,
        FIVEENGLISH = 8,
        ONEENGLISH = 9,
        PRIMARYENGLISH1 = 10,
        PRIMARYENGLISH2 = 11,
        CHINERSE = 12,
        MATH = 13,
    }

    public enum KINDTYPE
    {
        READCLASS = 1,
        WORDFORWORD = 2,
        FAMOUSTEACHERS = 3,
        FREEZONE = 4,
        PUBILCCLASS = 5,
        SUMMER = 6,
        EXPERIENCELESSON = 7,
        CHOICEBOOK = 8,
        SMARLLCLASS = 9,
    }

    public enum WEBTYPE
    {
        BANNER = 0,//banner
        ALLCOURES = 1,//3条线
        MAINCOURES = 2//运营课
    }

    /// <summary>
    /// WEIXIN is 1, so QQ is 2 and APPLY is 3.
    /// </summary>
    public enum LOGINTYPE
    {
        WEIXIN = 1,
        QQ,
        APPLY
    }

    /// <summary>
    /// No is 0, so an unset BoolType reads as No.
    /// </summary>
    public enum BoolType
    {
        No,
        Yes
    }
    //MY//我的课
    //ALL//所有课
    public enum LESSONTYPE
    {
        NONE = 0,
        MY,
        ALL,
    }

    public enum MENUTYPE
    {
        //枚举toolBar 和 menuBar 的类型
        MenuState_XiuChang = 0,
        MenuState_KeCheng,
        MenuState_GongDu,
        MenuState_WoDe,
    }

    public enum EyeLayerType
    {
        FirshNode,
        CloseNode,
        NormalNode,
        WarnNode
    }
    #endregion

    #region FreeZoneHome

    /// <summary>
    /// A struct whose fields are all strings, counts such as peopleNum and sum included. Assignment
    /// copies it, and in a default instance every field is null.
    /// </summary>
    public struct FreeZoneContentData
    {
        public string icon;
        public string name;
        public string description;
        public string peopleNum;
        public string bookID;
        public string id;
        public string freeType;
        public string sum;
        public string MianFeiTitle;
        public string MianFeiImg;
        public string MianFeiContent;
        public string MianFeiType;
    }

    public struct FreeZoneDetailData
    {
        public string id;
        public string chapterName;
        public string description;
        public string studyURL;
        public string videoIcon;
        public string videoID;
        public string isStudy;

    }

    #endregion

    #region video
    public enum VideoResolution
    {
        NONE, Auto, FD, SD, HD
    }
    /// <summary>
    /// NONE is -1, so CN is 0 and default(VideoSubTitleType) is CN, not NONE.
    /// </summary>
    public enum VideoSubTitleType
    {
        NONE = -1,
        CN,
        EN,
        CN_EN
    }

    public enum MediaPlayerType
    {
        Default,        
        UnityMP,
        AVProMP,
        UniMP
    }
    #endregion

    #region Reflection interpret
    /// <summary>
    /// Prepare is pinned to 10, while None, Login and Main take 0, 1 and 2.
    /// </summary>
    public enum SceneType
    {
        None,
        Login,
        Main,
        Prepare =10,
    }

    /// <summary>
    /// Playback contract that wraps several player back ends, named by mediaPlayerType. seek can
    /// only be set, positions and durations are floats in milliseconds, and onError takes an AVPro
    /// Video ErrorCode.
    /// </summary>
    public interface IMediaPlayer
    {
        void Init(GameObject video, GameObject disPlayGUI);
        void SetSubTitle(SubTitleDisplay.SubTittle subTittle);

        GameObject gameObject { get; }

        bool started { get; }
        bool isBuffering { get; }
        bool isPlaying { get; }
        float timeMS { get; }
        float durationMS { get; }
        float playProgress { get; }        
        bool isSeeking { get; }
        float seek { set; }
        Action onFirstFrameReady { get; set; }
        Action<RenderHeads.Media.AVProVideo.ErrorCode> onError { get; set; }

        MediaPlayerType mediaPlayerType { get; }
        bool PlayMediaOnAppUnpause { get; set; }
        bool PauseMediaOnAppPause { get; set; }
        Action onFinishedPlaying { get; set; }
        string videoPath { get; }
        bool cachePauseMediaOnAppPause { get; }
        bool cachePlayMediaOnAppUnpause { get; }

        /// <summary>
        /// This overload returns a bool and has delayTime defaulting to 0; the parameterless Play
        /// returns nothing.
        /// </summary>
        bool Play(string url, float delayTime = 0);
        void Play();
        void Pause();
        void Stop();

        Texture2D ExtractFrame();

        void Destroy();
    }
    #endregion

    #region ListItemTip
    public enum LoadingTipStatus//释放刷新的状态
    {
        None,
        WaitContinureDrag,
        WaitRelease,
        WaitLoad,
        Loaded
    }
    #endregion

    #region LogDebug
    /// <summary>
    /// Inside namespace ReadBook, an unqualified LogType resolves to this enum rather than
    /// UnityEngine.LogType, because a type in the enclosing namespace takes precedence over using
    /// directives.
    /// </summary>
    public enum LogType
    {
        http,
        socket1,
        agora,
        video,
        question,
        board,
        videoPlay,
        chivox,
        switch2Login,
        switchScene,
    }
    /// <summary>
    /// Declared from debug = 0 to error = 3.
    /// </summary>
    public enum LogLevel
    {
        debug,
        info,
        warning,
        error
    }
    #endregion

    public enum RewardType
    {
        GOLD=1,//金币
        MEDIUM_PRIZES=2,//中奖
        BIGGOLD=3,//大金币
    }
    public enum FreeZoneShowType
    {
        FamousTeacherLive,
        FamousTeacherQuality,
        EarAudio
    }
    public enum EType
    {
        ChangeName,
        ChangeGrade,
    }

    /// <summary>
    /// Levels are fixed at 1 through 8, so reordering members keeps their numbers.
    /// </summary>
    public enum ToastErrorLevel
    {
        NormalAction = 1,
        ErrorAction = 2,
        SystemException = 3,
        SystemError = 4,
        NORMAL = 5,
        TIP = 6,
        CONNECTION = 7,
        WARN = 8,
    }
}
