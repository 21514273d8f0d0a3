using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Runs the TimeLines; ObjectManager.Update ticks it once a frame.
    /// </summary>
    public static class TimerManager
    {
        private static List<TimeLine> mTimeLines = new List<TimeLine>();

        /// <summary>
        /// A timer of the given seconds. ignoreTimeScale makes it count real time even when
        /// Time.timeScale slows the game.
        /// </summary>
        public static TimeLine Register(int seconds, Action<TimeLine> callback, bool ignoreTimeScale = false)
        {
            return Add(new TimeLine(seconds, 1, callback, ignoreTimeScale));
        }

        /// <summary>
        /// A timer of the given milliseconds; its Clockwise, Countdown and CallbackInterval are in
        /// milliseconds too.
        /// </summary>
        public static TimeLine RegisterMsec(long milliseconds, Action<TimeLine> callback)
        {
            return Add(new TimeLine(milliseconds, 1000, callback, false));
        }

        private static TimeLine Add(TimeLine timeLine)
        {
            mTimeLines.Add(timeLine);
            return timeLine;
        }

        public static void UnRegister(TimeLine timeLine)
        {
            if (timeLine == null)
            {
                return;
            }
            timeLine.Removed = true;
            mTimeLines.Remove(timeLine);
        }

        public static void Clear()
        {
            foreach (TimeLine timeLine in mTimeLines)
            {
                timeLine.Removed = true;
            }
            mTimeLines.Clear();
        }

        /// <summary>
        /// Ticks every timer on a copy of the list, since callbacks register and remove timers.
        /// </summary>
        public static void Update()
        {
            if (mTimeLines.Count == 0)
            {
                return;
            }
            TimeLine[] timeLines = mTimeLines.ToArray();
            for (int i = 0; i < timeLines.Length; i++)
            {
                TimeLine timeLine = timeLines[i];
                if (timeLine.Removed)
                {
                    continue;
                }
                bool end;
                try
                {
                    end = timeLine.Tick(timeLine.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    // As with a Unity Update, a failing callback is logged and the other timers
                    // still run.
                    LogUtils.LogException(e);
                    end = timeLine.IsEnd();
                }
                if (end)
                {
                    UnRegister(timeLine);
                }
            }
        }
    }
}
