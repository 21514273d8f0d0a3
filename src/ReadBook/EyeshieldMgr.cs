/*
 * Shows and hides the eye-protection window (UIEyeprotectionWindow) and keeps a reading timer
 * running while the saved eyeshield preference is on. Start opens the window and, on its first
 * run, registers a repeating timer with a callback interval of 30 * 60; each tick goes to Update,
 * which sets the warning flag and shows the window again unless the scene is Login. Save writes
 * the preference and then calls Start or Stop. OnSceneChange and OnApplicationPause feed in scene
 * changes and app pauses. Long pauses reset the timer. GetTime turns the timer's Clockwise value
 * into the whole number shown by the window.
 */
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    public class EyeshieldMgr : TSingleton<EyeshieldMgr>
    {
        /// <summary>
        /// Timer owned by this manager. Start registers it and Stop unregisters it; GetTime reads
        /// its Clockwise value.
        /// </summary>
        private TimeLine mTimeLine;
        /// <summary>
        /// Value of Time.realtimeSinceStartup when the app last paused; compared with the resume
        /// time in OnApplicationPause.
        /// </summary>
        private float mPuseStartTm = 0F;

        private SceneType mSceneType;

        /// <summary>
        /// Set to true by each timer tick that passes the Countdown check; cleared by Save(true)
        /// and by a resume after a pause of at least 300 seconds.
        /// </summary>
        private bool isWarn;
        private bool isCourse;

        /// <summary>
        /// Guards timer registration, so repeated Start calls keep the timer that is already
        /// running. Save(true) sets it back to true so that re-enabling registers a new timer. A
        /// Start after Stop registers nothing unless the flag has been reset.
        /// </summary>
        private bool isFirst = true;

        public void Start()
        {
            // When the preference is off, Start does nothing at all, including timer registration.
            if (SystemPrefs.Current().eyeshield)
            {
                Open();
                UpdateStatus(isCourse, isWarn);

                if (isFirst)
                {
                    // Any earlier timer is removed first so that two callbacks never drive Update
                    // at once.
                    if (mTimeLine != null)
                    {
                        TimerManager.UnRegister(mTimeLine);
                        mTimeLine = null;
                    }
                    // Registers int.MaxValue as the count. Update ignores callbacks while
                    // Countdown is still at int.MaxValue.
                    mTimeLine = TimerManager.Register(int.MaxValue, Update, true);
                    mTimeLine.CallbackInterval = 30 * 60;
                }

                isFirst = false;
            }
        }

        public void Stop() 
        {
            // Hides the window before the timer is dropped. The preference is left as it is;
            // Save(false) is what turns it off.
            Close();

            if (mTimeLine != null)
            {
                TimerManager.UnRegister(mTimeLine);
                mTimeLine = null;
            }
        }

        private void SetIsCourse()
        {

        }

        /// <summary>
        /// The scene is stored before any check, so Update's Login test sees it even when the
        /// preference is off. Login scenes never open or close the window here.
        /// </summary>
        public void OnSceneChange(SceneType sceneType)
        {
            mSceneType = sceneType;

            SetIsCourse();

            if (!SystemPrefs.Current().eyeshield)
            {
                return;
            }

            if (mSceneType == SceneType.Login)
            {
                return;
            }

            if (isCourse)
            {
                Close();
            }
            else
            {
                Open();
            }
        }

        /// <summary>
        /// Refuses to show the window in course mode or when the preference is off. OnSceneChange
        /// and Start both rely on this check.
        /// </summary>
        public void Open() 
        {
            if (isCourse)
            {
                return;
            }

            if (!SystemPrefs.Current().eyeshield)
            {
                return;
            }

            TSingleton<UIManager>.Singleton.ShowWindow<UIEyeprotectionWindow>(UIWindowType.UI_EYE_PROTECTION_WINDOW);
        }

        public void Close() 
        {
            TSingleton<UIManager>.Singleton.HideWindows<UIEyeprotectionWindow>(true);
        }

        public void Save(bool type) 
        {
            // The preference is saved before Start runs, because Start and Open read it back from
            // SystemPrefs.
            SystemPrefs.Current().eyeshield = type;
            SystemPrefs.Current().Save();

            if (type)
            {
                isFirst = true;
                isWarn = false;
                Start();
            }
            else
            {
                Stop();
            }
        }

        public bool GetValue()
        {
            return SystemPrefs.Current().eyeshield;
        }

        public bool GetISCourse()
        {
            return isCourse;
        }

        /// <summary>
        /// Has no effect while the preference is off. Example: paused at 100 s and resumed at 450 s
        /// gives 350 s, which is at least 300, so the timer is reset and the warning is cleared. A
        /// resume after 200 s keeps both.
        /// </summary>
        public void OnApplicationPause(bool isPause) 
        {
            if (!SystemPrefs.Current().eyeshield)
            {
                return;
            }

            if (isPause)
            {
                mPuseStartTm = Time.realtimeSinceStartup;
            }
            else
            {
                if ((Time.realtimeSinceStartup - mPuseStartTm) >= (5 * 60))
                {
                    if (mTimeLine != null)
                    {
                        mTimeLine.Reset();
                    }
                    isWarn = false;
                }

                UpdateStatus(isCourse, isWarn);
            }
        }
        
        /// <summary>
        /// Integer division of Clockwise by 60 is truncated, so 1799 gives 29. Returns 0 when no
        /// timer is registered.
        /// </summary>
        public int GetTime() 
        {
            if (mTimeLine != null)
            {
                return (int)(mTimeLine.Clockwise / 60);
            }
            return 0;
        }

        private void UpdateStatus(bool isCourse, bool isWarn)
        {
        }

        /// <summary>
        /// Timer callback. The parameter shadows the field, so the checks apply to the timeline
        /// that fired. The warning flag is set before the Login check, so a warning is still
        /// recorded on the login scene.
        /// </summary>
        private void Update(TimeLine mTimeLine)
        {
            if (mTimeLine.Countdown >= int.MaxValue)
            {
                return;
            }

            isWarn = true;

            if (mSceneType == SceneType.Login)
            {
                return;
            }

            if (isCourse)
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UIEyeprotectionWindow>(UIWindowType.UI_EYE_PROTECTION_WINDOW);
                // In course mode the window is shown, and then a one-shot timer of 5 checks it. If
                // the window is gone or inactive and course mode still holds, Close is called.
                TimerManager.Register(5, (entry) =>
                {
                    UIEyeprotectionWindow window = TSingleton<UIManager>.Singleton.GetWindow<UIEyeprotectionWindow>(UIWindowType.UI_EYE_PROTECTION_WINDOW);
                    if (window == null || !window.activeInHierarchy)
                    {
                        if (isCourse)
                        {
                            Close();
                        }
                    }
                }, false);
            }
            else
            {
                TSingleton<UIManager>.Singleton.ShowWindow<UIEyeprotectionWindow>(UIWindowType.UI_EYE_PROTECTION_WINDOW);
            }
        }
    }
}
