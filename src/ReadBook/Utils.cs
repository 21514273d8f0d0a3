/*
 * Collects static helpers shared across the app: UI layout math for text width, truncation and
 * image fitting, string and date formatting, URL building, Android permission requests run as
 * coroutines, image downloading into UI graphics, and account flows for login, logout and
 * free-lesson signup. The permission helpers keep one coroutine per permission in a static field
 * and stop the previous one before starting a new one. The account helpers chain server requests
 * through callbacks and treat an empty or "0" SystemPrefs lastUserId as nobody logged in.
 */
using System;
using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.Android;

namespace ReadBook
{
    public static class Utils
    {

        /// <summary>
        /// Shared scratch buffer filled by GetWorldCorners, reused so that no four-element array is
        /// allocated on each call.
        /// </summary>
        private static Vector3[] corners = new Vector3[4];

        /// <summary>
        /// Projects the item's center to screen space with the canvas's world camera and tests it
        /// against viewRect; a null item counts as outside. Corners 0 and 2 are bottom-left and
        /// top-right, so their midpoint is the center.
        /// </summary>
        public static bool ItemCenterContainsViewRect(RectTransform item, RectTransform viewRect)
        {
            if(item == null)
            {
                return false;
            }
            item.GetWorldCorners(corners);
            Camera camera = WindowRoot.Singleton.Canvas.worldCamera;
            Vector3 pos = (corners[0] + corners[2]) * 0.5f; // item center
            Vector3 screenPos = RectTransformUtility.WorldToScreenPoint(camera, pos);
            return RectTransformUtility.RectangleContainsScreenPoint(viewRect, screenPos, camera);
        }

        /// <summary>
        /// Trims characters from the end until the remaining width plus the width of "..." is at
        /// most textSize, then appends the dots. With dots 12 wide, text 100 wide, textSize 80 and
        /// every glyph 10 wide, four characters go and the width becomes 60. If the text already
        /// fits, i stays 0 and the text is left as is, without dots.
        /// </summary>
        public static void ReplaceTextWithDotsBySize(Text text, int textSize)
        {
            int dotLength = GetStringLengthInText("...", text.font, text.fontSize);

            int currentLength = GetStringLengthInText(text.text, text.font, text.fontSize);
            int i = 0;
            // Glyphs the font lacks subtract nothing but still count in i, so they are cut as
            // well.
            while (currentLength + dotLength > textSize && i < text.text.Length)
            {
                char temp = text.text[text.text.Length - 1 - i];
                CharacterInfo tempInfo;
                if (text.font.GetCharacterInfo(temp, out tempInfo, text.fontSize))
                {
                    currentLength -= tempInfo.advance;
                }
                i++;
            }

            if (i > 0)
            {
                // Drops exactly the i characters counted by the loop and adds the dots.
                text.text = text.text.Substring(0, text.text.Length - i) + "...";
            }
        }

        /// <summary>
        /// Sums each character's advance at the given size. RequestCharactersInTexture comes first
        /// so the font has glyph data for GetCharacterInfo; characters still missing add zero.
        /// </summary>
        public static int GetStringLengthInText(string text, Font font, int size)
        {
            font.RequestCharactersInTexture(text, size);
            int length = 0;

            foreach (char item in text)
            {
                // right advance.
                CharacterInfo c;
                if (font.GetCharacterInfo(item, out c, size))
                {
                    length += c.advance;
                }
            }
            return length;
        }

        /// <summary>
        /// Animates text from starNumber to endNumber over time milliseconds, updating every 30 ms.
        /// current grows by 30 per tick and drives Lerp, so going from 0 to 100 over 300 ms, after
        /// nine ticks current is 270 and the text shows 90. On the final tick the finished callback
        /// runs first, then the exact end value with suffix is written.
        /// </summary>
        public static void RollNumberText(Text text, int starNumber, int endNumber, long time, string numSuffix = "", Action finished = null)
        {
            int frameTime = 30;
            long current = 0;
            var rollTimeLine = TimerManager.RegisterMsec(time, (TimeLine timeLine) =>
            {
                if (timeLine.IsEnd())
                {
                    finished?.Invoke();
                    text.text = endNumber.ToString() + numSuffix;
                    return;
                }
                current += frameTime;
                // The int cast truncates toward zero, so 0 to 7 at fraction 0.5 shows 3.
                text.text = ((int)Mathf.Lerp(starNumber, endNumber, current / (float)time)).ToString() + numSuffix;
            });
            rollTimeLine.CallbackInterval = frameTime;
        }

        /// <summary>
        /// Sizes the image to fit inside the parent while keeping the texture's aspect ratio. A
        /// 200x100 texture in a 300x300 parent has ratio 2 against the parent's 1, so the width is
        /// matched and the result is 300x150.
        /// </summary>
        public static void ScaleToFitRect(RectTransform imageRect, RectTransform parentRect, Texture tex)
        {
            float mTexScal = tex.width / (float)tex.height;
            if (parentRect.rect.width / parentRect.rect.height >= mTexScal)
                imageRect.sizeDelta = new Vector2(parentRect.rect.height * mTexScal, parentRect.rect.height);
            else
                imageRect.sizeDelta = new Vector2(parentRect.rect.width, parentRect.rect.width / mTexScal);
        }

        /// <summary>
        /// Sizes the image to cover the parent while keeping the aspect ratio, so one side
        /// overflows. The same 200x100 texture in a 300x300 parent matches the height instead:
        /// 600x300.
        /// </summary>
        public static void ScaleAndCropRect(RectTransform imageRect, RectTransform parentRect, Texture tex)
        {
            float mTexScal = tex.width / (float)tex.height; 
            if (parentRect.rect.width / parentRect.rect.height < mTexScal)
                imageRect.sizeDelta = new Vector2(parentRect.rect.height * mTexScal, parentRect.rect.height); 
            else
                imageRect.sizeDelta = new Vector2(parentRect.rect.width, parentRect.rect.width / mTexScal);
        }

        /// <summary>
        /// Matches the parent's width and derives the height from the texture ratio, rounded down;
        /// a 200x100 texture in a 301-wide parent gives 301x150.
        /// </summary>
        public static void FitToWidthRect(RectTransform imageRect, RectTransform parentRect, Texture tex)
        {
            float mTexScal = tex.width / (float)tex.height;
            float hight = Mathf.Floor(parentRect.rect.width / mTexScal);
            imageRect.sizeDelta = new Vector2(parentRect.rect.width, hight);
        }

        public static bool IsNative()
        {
            return GameConfig.Singleton.GetModel() == GameModel.Native;
        }

        /// <summary>
        /// Matches the parent's height and derives the width, rounded up; a 300x200 texture in a
        /// 75-high parent gives 113x75.
        /// </summary>
        public static void FitToHeightRect(RectTransform imageRect, RectTransform parentRect, Texture tex)
        {
            float mTexScal = tex.width / (float)tex.height;
            float width = Mathf.Ceil(parentRect.rect.height * mTexScal);

            imageRect.sizeDelta = new Vector2(width, parentRect.rect.height);
        }

        /// <summary>
        /// Both strings are lowercased with the current culture before comparing; a null argument
        /// throws NullReferenceException.
        /// </summary>
        public static bool StringEqIgnoreCase(string a, string b)
        {
            return a.ToLower().Equals(b.ToLower());
        }

        /// <summary>
        /// Widens the background to the text's rendered width plus distance and keeps its current
        /// height.
        /// </summary>
        public static void AutoImageSizeByText(Text text, Image bg, float distance)
        {
            float length = GetStringLengthInText(text.text, text.font, text.fontSize) + distance;
            float height = bg.rectTransform.rect.height;
            bg.rectTransform.sizeDelta = new Vector2(length, height);
        }

        /// <summary>
        /// True when any single character falls within the given Unicode range.
        /// </summary>
        public static bool ContainChinese(string str)
        {
            string pattern = "[一-龻]";
            return Regex.IsMatch(str, pattern);
        }

        /// <summary>
        /// Splits on runs of non-digits and keeps the digit groups; a leading or trailing non-digit
        /// yields an empty element, so "a12b34" gives "", "12", "34".
        /// </summary>
        public static string[] SplitString(string str)
        {
            string pattern = @"\D+";
            return Regex.Split(str, pattern);
        }

        /// <summary>
        /// Returns null for null or empty input; otherwise parses with Convert.ToDateTime, which
        /// throws FormatException on text it cannot read, and formats the result as year.month.day.
        /// </summary>
        public static string TimeLateRoot(string str)
        {
            if (str == null || str.Equals(""))
            {
                return null;
            }

            return string.Format("{0:yyyy.MM.dd}", Convert.ToDateTime(str));
        }

        public static string[] ReservedDecimalYear(string str)
        {
            return str.Split('.');
        }

        public static string[] TruncateComma(string str)
        {
            return str.Split(',');
        }

        /// <summary>
        /// With two or more dot-separated pieces, the first and second are passed with a dot to
        /// StringUtils.LinkText and any later piece is dropped; with no dot the input comes back
        /// unchanged.
        /// </summary>
        public static string ReservedDecimal(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }
            string[] arr = str.Split('.');
            if (arr.Length > 1)
            {
                return StringUtils.LinkText(arr[0], ".", arr[1]);
            }

            return arr[0];
        }

        /// <summary>
        /// Any orientation other than Portrait switches to LandscapeLeft, and the canvas reference
        /// resolution is swapped to match so that UI scaling follows the new aspect.
        /// </summary>
        public static void SwitchOrientation(ScreenOrientation orientation)
        {
            if (orientation == ScreenOrientation.Portrait)
            {
                Screen.orientation = ScreenOrientation.Portrait;
                WindowRoot.Singleton.CanvasScaler.referenceResolution = new Vector2(750, 1334);
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                WindowRoot.Singleton.CanvasScaler.referenceResolution = new Vector2(1334, 750);
            }
        }

        /// <summary>
        /// An empty or "0" lastUserId means no user is logged in: the login window opens with the
        /// callback and flag in its parameter, callBack is not invoked here, and false is returned.
        /// Otherwise callBack runs at once and true is returned.
        /// </summary>
        public static bool IsHaveLogin(Action callBack = null, bool Select = false)
        {
            if (string.IsNullOrEmpty(SystemPrefs.Current().lastUserId) || SystemPrefs.Current().lastUserId.Equals("0"))
            {
                LoginParam param = new LoginParam();
                param.CallBack = callBack;
                param.IsSelect = Select;
                TSingleton<UIManager>.Singleton.ShowWindow<UILoginInterfaceWindow>(UIWindowType.UI_LOGININTERFACE_WINDOW, param);
                return false;
            }

            callBack?.Invoke();

            return true;
        }


        /// <summary>
        /// Runs action directly when HotFixGlobal.IsReqAllData is set; otherwise hands it to
        /// GameDataManager.InterFaceData.
        /// </summary>
        public static void ReqAllDataJson(Action action)
        {


            if (!HotFixGlobal.IsReqAllData)
            {
                GameDataManager.Instance.InterFaceData(action);
            }
            else
            {
                action?.Invoke();
            }

        }

        #region Android权限比较坑爹
        /// <summary>
        /// Handle of the pending microphone request coroutine, kept so that a new request can stop
        /// the old one.
        /// </summary>
        static Coroutine m_CoReqMicrophone;
        /// <summary>
        /// Stops any earlier microphone request before starting a new one, so at most one runs at a
        /// time.
        /// </summary>
        public static void ReqMICAuth(Action action = null)
        {
            StopReqMicrophone();
            m_CoReqMicrophone = MethodManager.Singleton.DoCoroutine(SyncReqMicrophone(action));
        }
        public static bool HasMicrophone()
        {
            return Microphone.devices != null && Microphone.devices.Length > 0;
        }
        public static bool HasAuthMicrophone()
        {
            // A native GetMicAuth result of 0 counts as granted.
            return Client.NativePlugins.device.GetMicAuth() == 0;
        }
        /// <summary>
        /// Waits for Unity's authorization prompt, then checks through the native plugin; action
        /// runs only when access is granted, and otherwise a toast is shown.
        /// </summary>
        static System.Collections.IEnumerator SyncReqMicrophone(Action action)
        {
            yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
            if (!HasAuthMicrophone())
            {
                Toast.Show("未授权麦克风，我听不见哦，先去设置吧");
            }
            else
            {
                // The handle is cleared after success; on denial it stays set until the next
                // request stops it.
                StopReqMicrophone();
                action?.Invoke();
            }
        }

        static void StopReqMicrophone()
        {
            if (m_CoReqMicrophone != null)
            {
                MethodManager.Singleton.StopCoroutine(m_CoReqMicrophone);
                m_CoReqMicrophone = null;
            }
        }

        static Coroutine m_CoReqCamera;
        public static void ReqCameraAuth(Action action = null)
        {
            StopReqCamera();
            m_CoReqCamera = MethodManager.Singleton.DoCoroutine(SyncReqCamera(action));
        }
        /// <summary>
        /// answered starts true when the permission is already held, so no prompt is shown;
        /// otherwise either the granted or the denied callback sets it true.
        /// </summary>
        static System.Collections.IEnumerator SyncReqCamera(Action action)
        {
            bool answered = true;
            if (!Permission.HasUserAuthorizedPermission("android.permission.CAMERA"))
            {
                answered = false;
                var callbacks = new PermissionCallbacks();
                callbacks.PermissionGranted += p => answered = true;
                callbacks.PermissionDenied += p => answered = true;
                Permission.RequestUserPermission("android.permission.CAMERA", callbacks);
            }
            // Waits until the user has answered the request before checking again.
            yield return 1;
            while (!answered) yield return null;
            // The permission is checked again after the wait because the denied callback also ends
            // it.
            if (!Permission.HasUserAuthorizedPermission("android.permission.CAMERA"))
            {
                Toast.Show("当前没有相机权限,请设置");
            }
            else
            {
                StopReqCamera();
                action?.Invoke();
            }
        }

        static void StopReqCamera()
        {
            if (m_CoReqCamera != null)
            {
                MethodManager.Singleton.StopCoroutine(m_CoReqCamera);
                m_CoReqCamera = null;
            }
        }

        static Coroutine m_CoReqExternalStorageRead;
        public static void ReqExternalStorageReadAuth(Action action = null)
        {
            StopReqExternalStorageRead();
            m_CoReqExternalStorageRead = MethodManager.Singleton.DoCoroutine(SyncReqExternalStorageRead(action));
        }
        /// <summary>
        /// Follows the same flow as the camera request, for reading external storage.
        /// </summary>
        static System.Collections.IEnumerator SyncReqExternalStorageRead(Action action)
        {
            bool answered = true;
            if (!Permission.HasUserAuthorizedPermission("android.permission.READ_EXTERNAL_STORAGE"))
            {
                answered = false;
                var callbacks = new PermissionCallbacks();
                callbacks.PermissionGranted += p => answered = true;
                callbacks.PermissionDenied += p => answered = true;
                Permission.RequestUserPermission("android.permission.READ_EXTERNAL_STORAGE", callbacks);
            }
            // Yielding a plain value waits one frame before answered is polled.
            yield return 1;
            while (!answered) yield return null;
            if (!Permission.HasUserAuthorizedPermission("android.permission.READ_EXTERNAL_STORAGE"))
            {
                Toast.Show("当前没有内存卡读取权限,请设置");
            }
            else
            {
                StopReqExternalStorageRead();
                action?.Invoke();
            }
        }

        static void StopReqExternalStorageRead()
        {
            if (m_CoReqExternalStorageRead != null)
            {
                MethodManager.Singleton.StopCoroutine(m_CoReqExternalStorageRead);
                m_CoReqExternalStorageRead = null;
            }
        }

        #endregion

        #region MyRegion

        // RRGGBB
        public static Color GetColorForHtmlString(string htmlstr)
        {
            Color color = Color.black;
            // A "#" is prepended, so htmlstr must come without it.
            ColorUtility.TryParseHtmlString(string.Format("#{0}", htmlstr), out color);
            return color;
        }

        /// <summary>
        /// Returns empty for null, empty or unparseable input; otherwise passes the month number, a
        /// suffix character, the day number and another suffix to StringUtils.LinkText, with no
        /// zero padding.
        /// </summary>
        public static string GetDataString(string time)
        {
            if (string.IsNullOrEmpty(time))
                return "";
            DateTime date;
            if (!DateTime.TryParse(time, out date))
                return "";

            return StringUtils.LinkText(date.Month.ToString(), "月", date.Day.ToString(),"日");
        }

        /// <summary>
        /// Uses the same parsing rules as GetDataString and formats the result as year-month-day.
        /// </summary>
        public static string GetDataTimeString(string  time)
        {
            if (string.IsNullOrEmpty(time))
                return "";
            DateTime date;
            if (!DateTime.TryParse(time, out date))
                return "";

            return date.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Any URL containing "http" anywhere is returned as is; otherwise the path is appended to
        /// the live or the test site root, depending on whether the native side reports being
        /// online. A null imgUrl throws.
        /// </summary>
        public static string GetImageURL(string imgUrl)
        {
            string url = null;
            if (imgUrl.Contains("http"))
            {
                url = imgUrl;
            }
            else
            {
                if (TSingleton<Native>.Singleton.IsOnline())
                {
                    url = StringUtils.AddText(URLS.WEBSITE,imgUrl);
                }
                else
                {
                    url = StringUtils.AddText(URLS.WEBSITEQA,imgUrl);
                }
            }
            return url;
        }

        /// <summary>
        /// Uses the same "http" test as GetImageURL, but relative paths get the native Host as
        /// prefix.
        /// </summary>
        public static string GetUpLoadURL(string url)
        {
            string urlnew = null;
            if (url.Contains("http"))
            {
                urlnew = url;
            }
            else
            {
                urlnew  = StringUtils.AddText(TSingleton<Native>.Singleton.Host, url);
            }
            return urlnew;
        }

        /// <summary>
        /// Maps "1" to "6" to grade labels; any other input, null included, yields the same label
        /// as "2".
        /// </summary>
        public static string GetGender(string index)
        {
            string gender=null;
            switch (index)
            {
                case "1":
                    gender = "一年级";
                    break;
                case "2":
                    gender = "二年级";
                    break;

                case "3":
                    gender = "三年级";
                    break;                           
                     
                case "4":
                    gender = "四年级";
                    break;                          
                    
                case "5":
                    gender = "五年级";
                    break;
                case "6":
                    gender = "六年级" ;
                    break;

                default:
                    gender = "二年级";
                    break;
            }

            return gender;
        }


        /// <summary>
        /// Works the reverse way from GetGender but accepts labels up to the ninth; unknown labels
        /// return 0.
        /// </summary>
        public static int  GetGraderIndex(string str)
        {
            int grader=0;
            switch (str)
            {
                case "一年级":
                    grader = 1;
                    break;
                case "二年级":
                    grader = 2;
                    break;

                case "三年级":
                    grader = 3;
                    break;

                case "四年级":
                    grader = 4;
                    break;

                case "五年级":
                    grader = 5;
                    break;
                case "六年级":
                    grader = 6;
                    break;

                case "七年级":
                    grader = 7;
                    break;

                case "八年级":
                    grader = 8;
                    break;

                case "九年级":
                    grader = 9;
                    break;
            }

            return grader;
        }

        /// <summary>
        /// Builds a texture of the source size times scale by sampling every source pixel
        /// bilinearly, adding filterColor and writing at the scaled, truncated position. With scale
        /// 0.5 a 100x80 source gives 50x40, and source columns 0 and 1 both land on column 0, where
        /// the later write wins. The default filterColor is all zero, so colors pass unchanged.
        /// Apply uploads the pixels before returning.
        /// </summary>
        public static Texture2D PsTexture(Texture2D source, float scale = 1f, Color filterColor = default(Color))
        {
            LogUtils.Log(" (source.width * scale) " + (source.width * scale).ToString() + "  (source.height * scale)  " + (source.height * scale).ToString());
            Texture2D texture = new Texture2D((int)(source.width * scale), (int)(source.height * scale),source.format,false);
            for (int i = 0; i < source.height; i++)
            {
                for (int j = 0; j < source.width; j++)
                {
                    Color pxcolor = source.GetPixelBilinear((float)j / (float)source.width, (float)i / (float)source.height);
                    pxcolor += filterColor;
                    texture.SetPixel((int)(j * scale), (int)(i * scale), pxcolor);
                }
            }
            texture.Apply();

            return texture;
        }

        /// <summary>
        /// Inserts "s/" before the file name, so "a/b.png" becomes "a/s/b.png"; Replace acts on
        /// every occurrence of the name in the string. Null or empty input returns empty.
        /// </summary>
        public static string GetImgThumbnailName(string url)
        {
            if(string.IsNullOrEmpty(url))
            {
                return "";
            }
            string name = System.IO.Path.GetFileName(url);
            return url.Replace(name, StringUtils.AddText("s/", name));
        }

        /// <summary>
        /// Does nothing when image is null or url is empty. A one-character url sets the current
        /// user's default head sprite, chosen by DefaultHeadEnum from StudentIcon. Otherwise the
        /// picture is downloaded and applied according to the graphic type.
        /// </summary>
        public static void GetRealPictures(string url, MaskableGraphic image, Action completed = null,Action failed=null)
        {
            if (image == null || string.IsNullOrEmpty(url))
                return;
          
            if (url.Length == 1)
            {
                if (image is Image)
                {
                    (image as Image).sprite = TSingleton<RTexture>.Singleton.LoadSprite(DefaultHeadEnum(UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon));
                }
                else if (image is BaseImage)
                {
                    (image as BaseImage).sprite = TSingleton<RTexture>.Singleton.LoadSprite(DefaultHeadEnum(UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon));
                }
                else if (image is  RawImage   && ((RawImage)image != null))
                {
                    (image as RawImage).texture = TSingleton<RTexture>.Singleton.LoadSprite(DefaultHeadEnum(UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon)).texture;
                }

                return; 
            }

            // The image's instance ID keys the download, and any earlier download under that key
            // is aborted first, so there is one request per graphic.
            int downIndex = image.GetInstanceID();
            DownLoaderTools.Abort(downIndex);
            var loader = DownLoaderTools.Create<TextureDownLoader>();
            loader.DownLoad(url, downIndex,
                (remoteurl, texture2d) =>
                {
                    // A null texture is reported as a failure; a valid one becomes a full-rect
                    // sprite with its pivot at the bottom-left and 100 pixels per unit, or is set
                    // directly on a RawImage.
                    if (texture2d == null)
                    {
                        failed?.Invoke();

                        return;
                    }

                    if (image is Image)
                    {
                        (image as Image).sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero, 100, 0, SpriteMeshType.FullRect);
                    }
                    else if (image is BaseImage)
                    {
                        (image as BaseImage).sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height), Vector2.zero, 100, 0, SpriteMeshType.FullRect);
                    }
                    else if (image is RawImage && ((RawImage)image != null))
                    {
                        (image as RawImage).texture = texture2d;
                    }
                    completed?.Invoke();
                },
                null,
                (remoteurl) =>
                {
                    failed?.Invoke();
                });
        }

        /// <summary>
        /// Maps "0" to "5" to sprite names; anything else falls back to the same name as "0".
        /// </summary>
        public static string DefaultHeadEnum(string index)
        {
            string iconIndex = "DataGuide_man";
            switch (index)
            {
                case "0":
                    iconIndex = "DataGuide_man";
                    break;
                case "1":
                    iconIndex = "DataGuide_girl";
                    break;
                case "2":
                    iconIndex = "DataGuide_girl2";
                    break;
                case "3":
                    iconIndex = "DataGuide_man2";
                    break;
                case "4":
                    iconIndex = "DataGuide_girl3";
                    break;
                case "5":
                    iconIndex = "DataGuide_man3";
                    break;
            }
            return iconIndex;
        }


        /// <summary>
        /// Stops all audio, then the audio player window and the main menu's background audio when
        /// those windows exist; any exception is logged by its message and swallowed.
        /// </summary>
        public static void StopMusic()
        {
            try
            {
                TSingleton<AudioManager>.Singleton.StopAll(false);

                UIAudioPayersWindow uirader = TSingleton<UIManager>.Singleton.GetWindow<UIAudioPayersWindow>(UIWindowType.UI_AUDIO_PLAYERS_WINDOW);
                if (uirader != null)
                {
                    uirader.StopMusic();
                }

                UIMainMenuTabWindow uimain = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                if (uimain != null)
                {
                    uimain.CloseAudioBg();
                }
            }
            catch (Exception e)
            {
                LogUtils.Log(e.Message);
            }
        }

        /// <summary>
        /// Requires login, then fetches the user's courses. With none, it opens the TIYANKE web
        /// page with the account and user id as query values; on close it fetches again and, if
        /// courses now exist, saves their count and opens the course tab's own panel. With courses
        /// already present it only stores their count.
        /// </summary>
        public static void GetFreeLesson()
        {
            Utils.IsHaveLogin(() =>
            {
                CommonReqUtil.ReqMyCourseMsg(() =>
                {
                    List<MessageData.CourseData> mMyCourseData = null;
                    if (TSingleton<GameData>.Singleton.MyCouresDataList != null &&
                        TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
                    {
                        mMyCourseData = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                    }
                    if (mMyCourseData == null || mMyCourseData.Count == 0)
                    {
                                string baseUrl = URLS.TIYANKE;
                                string queryFormat = "?mobile={0}&studentid={1}";
                                string idInfo = SystemPrefs.Current().lastUserId;
                                string account = UserPrefs.Current(idInfo).account;

                                string mUrl =StringUtils.LinkText(baseUrl, string.Format(queryFormat,account, idInfo));
                                                                  
                                LogUtils.Log("查看地址：" + mUrl);
                                TSingleton<UIManager>.Singleton.ShowWindow<WebCommonPanel>(UIWindowType.WEB_COMMON_PANEL, new WebUrlParam { CoureName = "免费领取体验课", WebUrl = mUrl, ISmall = false, OnCloseCallBack = () => {
                                LogUtils.Log("结束刷新数据");
                                
                                CommonReqUtil.ReqMyCourseMsg(() =>
                                {
                                     
                                    List<MessageData.CourseData> Data = null;
                                    if (TSingleton<GameData>.Singleton.MyCouresDataList != null &&
                                        TSingleton<GameData>.Singleton.MyCouresDataList.data != null)
                                    {
                                        Data = TSingleton<GameData>.Singleton.MyCouresDataList.data.Courses;
                                    }
                                    if (Data == null || Data.Count <= 0)
                                    {
                                        return;
                                    }

                                    UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber = Data.Count;
                                    UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
                                    UIMainMenuTabWindow UiMain = TSingleton<UIManager>.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                                    if (UiMain != null)
                                    {
                                        UiMain.SussageEventBook();
                                        // When the lesson panel is still missing after ShowTab,
                                        // OpenMyPanel is tried after a 0.1 s delay, and the null
                                        // check skips it if the panel never appears.
                                        if (UiMain.mUILessonDiscussPanel == null)
                                        {
                                            UiMain.ShowTab(MENUTYPE.MenuState_KeCheng);

                                            LeanTween.delayedCall(0.1f, () =>
                                            {
                                                UiMain.mUILessonDiscussPanel?.OpenMyPanel();
                                            });
                                        }
                                        else
                                        {
                                            UiMain.ShowTab(MENUTYPE.MenuState_KeCheng);
                                            UiMain.mUILessonDiscussPanel.OpenMyPanel();
                                        }
                                        
                                    }
                                });


                            } });                        
                        // Returning here skips storing the count; in this branch it is stored only
                        // in the close callback once courses exist.
                        return;
                    }

                    UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber = mMyCourseData.Count;
                    UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
                });
            },false);
        }

        /// <summary>
        /// Clears local account state first, then requests a token and shows the login window once
        /// it arrives.
        /// </summary>
        public static void Logout()
        {
            Utils.AccountExit();
            CommonReqUtil.ReqGetTokenMsg(() =>
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UILoginInterfaceWindow>(UIWindowType.UI_LOGININTERFACE_WINDOW);
            });
        }

        /// <summary>
        /// Clears the account, then refreshes the token and courses, updates the lesson panel,
        /// switches the main window to MenuState_XiuChang and reloads its mine panel.
        /// </summary>
        public static void AccountDestry()
        {
            Utils.AccountExit();

            CommonReqUtil.ReqGetTokenMsg(() =>
            {
                CommonReqUtil.ReqMyCourseMsg(() =>
                {
                    UIMainMenuTabWindow main = TSingleton<UIManager>.Singleton.ShowWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                    if (main != null && main.mUILessonDiscussPanel != null)
                        main.mUILessonDiscussPanel.UpdateUI();

                    UIMainMenuTabWindow mian = TSingleton<UIManager>.Singleton.GetWindow<UIMainMenuTabWindow>(UIWindowType.UI_MAIN_MENU_WINDOW);
                    if (mian != null && mian.mUIMinePanel != null)
                    {
                        mian.ShowTab(MENUTYPE.MenuState_XiuChang);
                        mian.mUIMinePanel.InitData();
                        mian.InitObjActive();
                    }
                });
            });
        }

        /// <summary>
        /// Order matters here: lastUserId is set to "0" before the UserPrefs.Current calls, so
        /// every reset below is applied to UserPrefs.Current("0"), the id IsHaveLogin treats as
        /// logged out.
        /// </summary>
        private static void AccountExit()
        {
            Utils.StopMusic();
            TSingleton<AudioManager>.Singleton.PauseAll(true);
            TimerManager.Clear();
            PlayerPrefs.SetInt("StudentID", 0);
            var defs= GameDataManager.Instance.GetDefsData();
            defs.StudentName = null;
            defs.StudentID = "0";
            SystemPrefs.Current().lastUserId = "0";
            PlayerPrefs.DeleteKey("FirstLandingOnFreeLessons");
            PlayerPrefs.DeleteKey("OnCloseLeesonFree");
            TSingleton<GameData>.Singleton.Clear();
            CommonReqUtil.isGetBannerData = false;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).isnew = false;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).BookNumber = 0;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).SexGradGe = null;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).MaClassSender = null;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).XueXiaoMing = null;
            UserPrefs.Current(SystemPrefs.Current().lastUserId).StuName = "点击登录";
            UserPrefs.Current(SystemPrefs.Current().lastUserId).StudentIcon = "http://images.example/ImgIcon/morentouxiang.png";

            UserPrefs.Current(SystemPrefs.Current().lastUserId).Save();
            SystemPrefs.Current().Save();
            // Banner data is requested again for the logged-out state after both prefs are saved.
            CommonReqUtil.GetMainBannerData(null, false);
        }

        /// <summary>
        /// Uses Unity's device identifier unless the native side supplies a non-empty UUID, which
        /// takes precedence.
        /// </summary>
        public static string GetUUID()
        {
            string mUUID = SystemInfo.deviceUniqueIdentifier;
            if (!string.IsNullOrEmpty(TSingleton<Native>.Singleton.UUID))
            {
                mUUID = TSingleton<Native>.Singleton.UUID;//获取唯一标识
            }

            return mUUID;
        }

        #endregion
    }
}
