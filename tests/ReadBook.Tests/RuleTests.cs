using System.Xml.Linq;
using BestHTTP;
using LitJson;
using Newtonsoft.Json.Linq;
using SolreLor;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace ReadBook.Tests;

// In-process tests of the rules the jobs rest on. They share the app's singletons and the stand-in
// loop, so they run one after another in one collection, with PlayerPrefs in a folder of their own.
[CollectionDefinition("Rules")]
public class RulesCollection : ICollectionFixture<RulesData>
{
}

/// <summary>
/// Created once for the collection before its first test; it points READBOOK_DATA at a folder
/// unique to this run so prefs writes land there, and Dispose removes that folder.
/// </summary>
public sealed class RulesData : IDisposable
{
    readonly string mFolder = Path.Combine(Path.GetTempPath(), "readbook-rules-" + Guid.NewGuid().ToString("N"));

    public RulesData()
    {
        // Process-wide, and set before any test touches the app, so every later read of the
        // variable sees this folder.
        Environment.SetEnvironmentVariable("READBOOK_DATA", mFolder);
    }

    public void Dispose()
    {
        // An IOException while deleting is ignored so cleanup cannot fail the run.
        try { Directory.Delete(mFolder, true); } catch (IOException) { }
    }
}

/// <summary>The network adapter: reply envelope, url building, envelope reading.</summary>
[Collection("Rules")]
public class NetworkRuleTests
{
    /// <summary>
    /// The reply shape the tests expect: status and msg at the top, and data holding an id.
    /// </summary>
    public class Reply
    {
        public string status;
        public string msg;
        public Data data;
        public class Data { public int id; }
    }

    /// <summary>
    /// A minimal message whose MsgType names Reply; the success case shows the parsed reply
    /// arriving as a Reply. The HTTP method can be chosen for the URL test.
    /// </summary>
    class Msg : BaseMsgPak
    {
        readonly HTTPMethods mMethod;
        public Msg(HTTPMethods method = HTTPMethods.Post) { mMethod = method; }
        public override string MsgType => typeof(Reply).AssemblyQualifiedName;
        public override HTTPMethods Methods => mMethod;
        public override IMessageHandler MsgHandler => null;
        public override string MsgInterfaceUrl => "/api/JieKouV2/x/";
        public override bool IsSync => false;
        public override bool IsParse => false;
    }

    /// <summary>
    /// Exposes the adapter's protected reply handling and URL building to the tests.
    /// </summary>
    class Adapter : DefaultNetWorkAdapter
    {
        public void Receive(BaseMsgPak msg, CallBackClass callback, string res) { OnSuccessed(msg, callback, res); }
        public string Url(BaseMsgPak msg, string host) { return GetUrl(msg, host); }
    }

    [Fact]
    public void ReplyStatusDecidesSuccessSilentFailureOrToast()
    {
        var adapter = new Adapter();
        string shown = null;
        // Captures the app-wide toast, which is separate from a request's own onToastAction.
        adapter.OnToast = t => shown = t;
        (object ok, bool failed, string tip) Receive(string json, bool ownToast)
        {
            // Each call builds a fresh callback and resets shown, so a toast from an earlier case
            // cannot satisfy a later assertion.
            object ok = null;
            bool failed = false;
            string tip = null;
            var callback = new CallBackClass { successedAction = o => ok = o, failedAction = () => failed = true };
            if (ownToast)
            {
                callback.onToastAction = t => tip = t;
            }
            shown = null;
            // 99999 is set as the message's success code, the same value the success case sends as
            // a string.
            adapter.Receive(new Msg().SetRightCode(99999), callback, json);
            // Two loop steps are taken before the results are read, so any callback the adapter
            // delivers through the loop has run.
            PlayerLoop.Step();
            PlayerLoop.Step();
            return (ok, failed, tip);
        }

        // The status arrives as the string "99999" and still matches the numeric code.
        var success = Receive("{\"status\":\"99999\",\"msg\":\"SUCCESS\",\"data\":{\"id\":7}}", true);
        Assert.Equal(7, Assert.IsType<Reply>(success.ok).data.id);
        Assert.False(success.failed);

        // Codes above 10000 (a stale token) fail without a word.
        var token = Receive("{\"status\":\"10003\",\"msg\":\"token invalid\"}", true);
        Assert.True(token.failed);
        Assert.Null(token.ok);
        Assert.Null(token.tip);
        Assert.Null(shown);

        // Other codes: the request's own toast gets the number, else the app toast the server's text.
        Assert.Equal("1", Receive("{\"status\":1,\"msg\":\"密码错误\"}", true).tip);
        var plain = Receive("{\"status\":1,\"msg\":\"密码错误\"}", false);
        Assert.True(plain.failed);
        Assert.Equal("密码错误", shown);

        // A status only inside data is no envelope status.
        var missing = Receive("{\"msg\":\"x\",\"data\":{\"status\":\"99999\"}}", false);
        Assert.True(missing.failed);
        Assert.Null(missing.ok);
    }

    [Fact]
    public void GetParamsMoveIntoTheQueryOnceAndCombinedParamsJoinIt()
    {
        // For GET, both params and combined params go into the query in that order, and Params is
        // emptied so a second build cannot add them twice.
        var adapter = new Adapter();
        var get = new Msg(HTTPMethods.Get);
        get.AddParams("a", "1", "b", "2");
        get.AddCombinParams("k", "v");
        Assert.Equal("http://h/api/JieKouV2/x/?a=1&b=2&k=v", adapter.Url(get, "http://h/"));
        Assert.Empty(get.Params);

        // For POST only the combined params enter the query and the plain params stay in Params;
        // the host without a trailing slash still gives one slash.
        var post = new Msg(HTTPMethods.Post);
        post.AddParams("a", "1");
        post.AddCombinParams("k", "v");
        Assert.Equal("http://h/api/JieKouV2/x/?k=v", adapter.Url(post, "http://h"));
        Assert.Equal("1", post.Params["a"]);
    }

    [Fact]
    public void ParseCustomFillsOnlyTopLevelScalars()
    {
        // Only keys already in the dictionary are filled, and only from top-level scalars. The
        // nested data object and the list are skipped, a null msg leaves "kept", and the numbers
        // become "99999" and "1.5".
        var fill = new Dictionary<string, string> { ["status"] = null, ["msg"] = "kept", ["data"] = "kept", ["n"] = null };
        JsonMapper.ParseCustom("{\"data\":{\"status\":\"1\",\"msg\":\"inner\"},\"list\":[{\"msg\":\"x\"}],\"msg\":null,\"status\":99999,\"n\":1.5}", fill);
        Assert.Equal("99999", fill["status"]);
        Assert.Equal("kept", fill["msg"]);
        Assert.Equal("kept", fill["data"]);
        Assert.Equal("1.5", fill["n"]);
    }
}

/// <summary>The dialog box: buttons from the type's bits, one dialog at a time, the pressed button reported.</summary>
[Collection("Rules")]
public class DialogRuleTests
{
    [Fact]
    public void ButtonsFollowTheTypeBitsAndASecondDialogWaitsForTheFirst()
    {
        // The first Show is displayed at once; the second waits until the first dialog is
        // answered.
        var adapter = new DefaultDialogboxAdapter();
        DialogBox box = DialogBox.Singleton;
        box.SetAdapter(adapter);
        box.Create();
        var pressed = new List<string>();
        DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM_CANCEL_IMG, (b, p) => pressed.Add("first " + b), "t1", "body1", "yes", "no");
        DialogBox.Show(DIALOG_BOTTON_TYPE.CONFIRM_ORANGE, (b, p) => pressed.Add("second " + b), "t2", "body2", "ok", "no");
        Assert.Equal("body1", adapter.mLabelText.text);
        // CONFIRM_CANCEL_IMG shows confirm and cancel but not close.
        Assert.Equal((true, true, false), (adapter.mConfirm.gameObject.activeSelf, adapter.mCancel.gameObject.activeSelf, adapter.mClose.gameObject.activeSelf));

        // Confirming reports CONFIRM to the first callback only; the box stays open with the
        // queued second dialog, whose CONFIRM_ORANGE type shows confirm without cancel.
        box.OnConfirm();
        Assert.Equal(new[] { "first CONFIRM" }, pressed);
        Assert.True(box.activeInHierarchy);
        Assert.Equal("body2", adapter.mLabelText.text);
        Assert.Equal((true, false), (adapter.mConfirm.gameObject.activeSelf, adapter.mCancel.gameObject.activeSelf));

        // Closing reports CLOSE to the second callback and, with nothing queued, hides the box.
        box.OnClose();
        Assert.Equal(new[] { "first CONFIRM", "second CLOSE" }, pressed);
        Assert.False(box.activeInHierarchy);
    }
}

/// <summary>The window manager: windows made once, kept by path, and the back key.</summary>
[Collection("Rules")]
public class WindowRuleTests
{
    /// <summary>
    /// Counts InitUI and AddEvent calls so the test can see whether a window was built again.
    /// </summary>
    class CountWindow : WWindow
    {
        public int Made;
        public int Hooked;
        protected override void InitUI() { Made++; }
        protected override void AddEvent() { Hooked++; }
    }

    /// <summary>
    /// Immediate destroy makes a hide throw the instance away.
    /// </summary>
    class WebWindow : CountWindow
    {
        public WebWindow() { mDestroyCondition = DestroyCondition.Immediate; }
    }

    class TopWindow : WWindow
    {
        public override LAYER_TYPE WindowLayer => LAYER_TYPE.TOP;
    }

    /// <summary>
    /// NeedBackRoot marks the window the back key must not close.
    /// </summary>
    class RootWindow : WWindow
    {
        public RootWindow() { mBackOption = UIManager.BackOption.NeedBackRoot; }
    }

    static UIManager UI => TSingleton<UIManager>.Singleton;

    [Fact]
    public void WindowIsMadeOnceAndOnlyAShownOneIsFound()
    {
        // Hiding with false keeps the instance, yet GetWindow finds only windows that are shown.
        var first = UI.ShowWindow<CountWindow>("Rules/Count");
        UI.HideWindow("Rules/Count", false);
        Assert.Null(UI.GetWindow<CountWindow>("Rules/Count"));
        // Showing again, even with a parameter, reuses the same instance without rerunning InitUI
        // or AddEvent.
        var again = UI.ShowWindow<CountWindow>("Rules/Count", "param");
        Assert.Same(first, again);
        Assert.Equal((1, 1), (again.Made, again.Hooked));
        Assert.Same(again, UI.GetWindow<CountWindow>("Rules/Count"));
        UI.HideWindow("Rules/Count", true);

        // A window that asks for it is destroyed on hide and made afresh.
        var web = UI.ShowWindow<WebWindow>("Rules/Web");
        // Hiding the window itself destroys it, so the next Show builds a new instance whose count
        // starts again at 1.
        web.Hide();
        var web2 = UI.ShowWindow<WebWindow>("Rules/Web");
        Assert.NotSame(web, web2);
        Assert.Equal(1, web2.Made);
        UI.HideWindow("Rules/Web", true);
    }

    [Fact]
    public void BackKeyClosesTheTopWindowButNotTheRoot()
    {
        // Hides every window first, so the back key with nothing open reports false.
        UI.HideWindows<WWindow>(true);
        Assert.False(UI.OnEscPress());

        var root = UI.ShowWindow<RootWindow>("Rules/Root");
        var top = UI.ShowWindow<TopWindow>("Rules/Top");
        var later = UI.ShowWindow<CountWindow>("Rules/Later");
        // The higher layer goes first, then the last shown.
        Assert.True(UI.OnEscPress());
        Assert.False(top.activeInHierarchy);
        Assert.True(later.activeInHierarchy);
        Assert.True(UI.OnEscPress());
        Assert.False(later.activeInHierarchy);
        Assert.True(UI.OnEscPress());
        Assert.True(root.activeInHierarchy);
        UI.HideWindows<WWindow>(true);
    }
}

/// <summary>Timers: callbacks every interval from the first tick, one last call at the end.</summary>
[Collection("Rules")]
public class TimerRuleTests
{
    /// <summary>
    /// One loop step and one timer update make a frame; 30 frames are one second.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.Step();
            TimerManager.Update();
        }
    }

    [Fact]
    public void IntervalCallbacksThenOneAtTheEnd()
    {
        var calls = new List<(long, bool)>();
        // A 3-second timer with a 1-second interval is called at its first tick with 3, then with
        // 2 and 1, and finally with 0 and IsEnd true: four calls within 120 frames.
        TimeLine countdown = TimerManager.Register(3, t => calls.Add((t.Countdown, t.IsEnd())));
        countdown.CallbackInterval = 1;
        int paused = 0;
        TimeLine held = TimerManager.Register(1, t => paused++);
        // A paused timer makes no calls; after Resume and 60 frames, its 1-second count ends with
        // exactly one call.
        held.Pause();
        // This callback throws on every call; the other timers still run, so one failure does not
        // stop the rest.
        TimerManager.Register(1, t => throw new InvalidOperationException("a failing callback"));

        Frames(4 * 30);
        Assert.Equal(new[] { (3L, false), (2L, false), (1L, false), (0L, true) }, calls);
        Assert.Equal(0, paused);
        held.Resume();
        Frames(2 * 30);
        Assert.Equal(1, paused);
        // Another second adds no call, so an ended timer is never called again.
        Frames(30);
        Assert.Equal(4, calls.Count);
    }

    [Fact]
    public void RollNumberCountsMillisecondsAndEndsOnTheEndNumber()
    {
        Text text = new GameObject("RollText").AddComponent<Text>();
        var seen = new List<string>();
        int finished = 0;
        // Rolls 0 to 100 over 300 ms in 30 ms steps: 10 steps of 10, so the first tick shows 10
        // followed by the suffix.
        Utils.RollNumberText(text, 0, 100, 300, "分", () => finished++);
        for (int i = 0; i < 30; i++)
        {
            PlayerLoop.Step();
            TimerManager.Update();
            seen.Add(text.text);
        }
        // One tick each 1/30 s (33 ms) passes one 30 ms step of the roll.
        Assert.Equal(new[] { "10分", "20分", "30分", "40分", "50分", "60分", "70分", "80分", "90分", "100分" }, seen.Take(10));
        // The roll ends exactly on the end number and calls the finish action once.
        Assert.Equal("100分", seen[^1]);
        Assert.Equal(1, finished);
    }
}

/// <summary>Settings kept in PlayerPrefs: the device's and each student's, read back at the next start.</summary>
[Collection("Rules")]
public class PrefsRuleTests
{
    [Fact]
    public void SystemAndUserPrefsComeBackByUserId()
    {
        PrefsManager prefs = TSingleton<PrefsManager>.Singleton;
        // User 101 and the lastUserId are saved; the change to 102 is made but never saved.
        SystemPrefs.Current().lastUserId = "101";
        SystemPrefs.Current().Save();
        UserPrefs user = UserPrefs.Current("101");
        user.StuName = "小明";
        user.BookNumber = 2;
        user.isnew = true;
        user.Save();
        UserPrefs.Current("102").StuName = "unsaved";

        // Init followed by LoadObject reads back only what was saved: 101 comes back, 102 fails to
        // load, and its in-memory change is gone.
        prefs.Init();
        Assert.True(prefs.LoadObject<SystemPrefs>(""));
        Assert.True(prefs.LoadObject<UserPrefs>(SystemPrefs.Current().lastUserId));
        UserPrefs loaded = UserPrefs.Current("101");
        Assert.Equal(("小明", 2, true), (loaded.StuName, loaded.BookNumber, loaded.isnew));
        Assert.False(prefs.LoadObject<UserPrefs>("102"));
        Assert.Null(UserPrefs.Current("102").StuName);
    }
}

/// <summary>Helpers the code parses and builds with.</summary>
[Collection("Rules")]
public class HelperRuleTests
{
    [Fact]
    public void StringConversionsGiveZeroAndFalseOnBadInput()
    {
        // StringToInt gives 0 for text with letters and for null, and keeps the sign of "-3".
        Assert.Equal((-3, 0, 0), ("-3".StringToInt(), "12a".StringToInt(), ((string)null).StringToInt()));
        Assert.True("True".StringToBool());
        // Numeric text other than "0" counts as true here, while "yes" does not.
        Assert.True("2".StringToBool());
        Assert.False("yes".StringToBool());
        // Too few arguments leave the format string unchanged instead of throwing.
        Assert.Equal("{0} of {1}", StringUtils.FormatString("{0} of {1}", 1));
        // A backslash followed by n, as two characters, becomes a real newline.
        Assert.Equal("a\nb", StringUtils.TransformString("a\\nb"));
    }

    [Fact]
    public void PathsJoinWithOneSlashAndFileNamesComeFromTheTail()
    {
        // Empty parts are skipped and backslashes become slashes. One slash joins each pair of
        // parts, and the last part keeps its trailing slash.
        Assert.Equal("http://h/api/x/", PathUtils.CombinePath("http://h/", "", "/api\\", "x/"));
        Assert.Equal("/a/b", PathUtils.CombinePath("/a", "b"));
        // Both separator kinds are accepted; the bool chooses whether the extension is kept.
        Assert.Equal("DialogBox", PathUtils.GetFileNameFormURL("Prefabs\\UI/DialogBox.prefab", false));
        Assert.Equal("DialogBox.prefab", PathUtils.GetFileNameFormURL("Prefabs/UI/DialogBox.prefab", true));
    }

    [Fact]
    public void DatesAndPricesFormatAsShown()
    {
        // The date part is rewritten with dots and the time dropped; an empty string gives null.
        Assert.Equal("2024.03.05", Utils.TimeLateRoot("2024-03-05 08:30:00"));
        Assert.Null(Utils.TimeLateRoot(""));
        Assert.Equal("3月5日", Utils.GetDataString("2024-03-05"));
        // Text that is not a date gives an empty string.
        Assert.Equal("", Utils.GetDataString("soon"));
        // Whole and one-decimal values stay as they are; "1.2.3" is cut to "1.2".
        Assert.Equal(("99", "19.9", "1.2"), (Utils.ReservedDecimal("99"), Utils.ReservedDecimal("19.9"), Utils.ReservedDecimal("1.2.3")));
        Assert.Equal(("二年级", 7), (Utils.GetGender("9"), Utils.GetGraderIndex("七年级")));
    }
}

/// <summary>Where the app's server address and region lists come from.</summary>
[Collection("Rules")]
public class ConfigRuleTests
{
    [Fact]
    public void OnlyTheUnknownEnvironmentReadsApiXml()
    {
        // The expected hosts are read from the api.xml under streaming assets, from the url
        // attribute of the httpapi and wsapi elements.
        XElement api = XDocument.Load(Path.Combine(Application.streamingAssetsPath, "ReadBook", "Config", "api.xml")).Root;
        // GameConfig is a shared singleton, so its environment is saved here and put back in
        // finally for the later tests.
        string environment = GameConfig.Singleton.Environment;
        try
        {
            GameConfig.Singleton.Environment = "UNKNOW";
            var local = new ReadBookNativeAdapter();
            Assert.Equal(api.Element("httpapi").Attribute("url").Value, local.GetHost());
            Assert.Equal(api.Element("wsapi").Attribute("url").Value, local.GetWSHost());

            // Only "UNKNOW" reads the xml. QA has a fixed host, and any unrecognised name selects
            // the ONLINE host type.
            GameConfig.Singleton.Environment = "QA";
            Assert.Equal("http://test.reading.example", new ReadBookNativeAdapter().GetHost());
            GameConfig.Singleton.Environment = "nowhere";
            Assert.Equal(HostType.ONLINE, new ReadBookNativeAdapter().CurrentHostType);
        }
        finally
        {
            GameConfig.Singleton.Environment = environment;
        }
    }

    [Fact]
    public void CityAndDistrictListsFollowTheNumbering()
    {
        // The file's first data entry holds Province, City keyed by the province's 1-based
        // position as text, and District keyed by city id.
        JToken file = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "shengshiqu.json")))["data"][0];
        GameDataManager data = GameDataManager.Instance;
        data.Init();
        // Loaded twice so the counts below also show that a second load adds no duplicates.
        data.LoadAddressData();
        data.LoadAddressData();
        var provinces = (JArray)file["Province"];
        Assert.Equal(provinces.Count, data.GetShengDataList().Count);
        for (int i = 0; i < provinces.Count; i++)
        {
            List<Address> cities = data.GetShengData((string)provinces[i]["id"]);
            // Cities are looked up by province id but compared with the file's City entry at
            // position i + 1.
            Assert.Equal(file["City"][(i + 1).ToString()].Select(c => (string)c["name"]), cities.Select(c => c.name));
            foreach (Address city in cities)
            {
                // Districts are found by city id alone, with an empty first argument.
                Assert.Equal(file["District"][city.id].Select(d => (string)d["name"]), data.GetShiData("", city.id).Select(d => d.name));
            }
        }
    }
}

/// <summary>Eye protection: usage time counts on, a break of five minutes starts it again.</summary>
[Collection("Rules")]
public class EyeshieldRuleTests
{
    /// <summary>
    /// Each minute is 1800 loop steps; with ticking false the timers are not updated, as while the
    /// app is paused.
    /// </summary>
    static void Minutes(double minutes, bool ticking)
    {
        for (int i = 0; i < minutes * 60 * 30; i++)
        {
            PlayerLoop.Step();
            if (ticking)
            {
                TimerManager.Update();
            }
        }
    }

    [Fact]
    public void ABreakOfFiveMinutesRestartsTheCount()
    {
        EyeshieldMgr eyes = TSingleton<EyeshieldMgr>.Singleton;
        try
        {
            // Eye protection is switched on here and off again in finally, so the shared manager
            // leaves no state behind.
            eyes.Save(true);
            // 31.5 minutes reads as 31, so whole minutes are counted.
            Minutes(31.5, true);
            Assert.Equal(31, eyes.GetTime());

            // A 4.9-minute pause keeps the count at 31; a pause of 5 minutes resets it to 0.
            eyes.OnApplicationPause(true);
            Minutes(4.9, false);
            eyes.OnApplicationPause(false);
            Assert.Equal(31, eyes.GetTime());

            eyes.OnApplicationPause(true);
            Minutes(5, false);
            eyes.OnApplicationPause(false);
            Assert.Equal(0, eyes.GetTime());
        }
        finally
        {
            eyes.Save(false);
        }
        // Switching off also leaves the count at 0.
        Assert.Equal(0, eyes.GetTime());
    }
}
