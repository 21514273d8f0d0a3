using System;

namespace SolreLor
{
    /// <summary>
    /// One timer of TimerManager. It runs for a length in units (seconds, or milliseconds when made
    /// by RegisterMsec). With a CallbackInterval above 0 the callback runs on the first tick (elapsed
    /// 0) and then every CallbackInterval units; with 0 it runs only at the end. At the end it runs
    /// once more with IsEnd() true and the timer is removed.
    /// </summary>
    public class TimeLine
    {
        private long mLength;
        private int mUnitsPerSecond;
        private Action<TimeLine> mCallback;
        private bool mIgnoreTimeScale;
        private double mElapsed;
        private long mLastInterval = -1;
        private int mCallbackInterval;
        private bool mStarted;
        private bool mPaused;
        private bool mRemoved;

        internal TimeLine(long length, int unitsPerSecond, Action<TimeLine> callback, bool ignoreTimeScale)
        {
            mLength = length;
            mUnitsPerSecond = unitsPerSecond;
            mCallback = callback;
            mIgnoreTimeScale = ignoreTimeScale;
        }

        /// <summary>
        /// Units between callbacks; 0 means the callback runs only at the end.
        /// </summary>
        public int CallbackInterval
        {
            get { return mCallbackInterval; }
            set
            {
                mCallbackInterval = value;
                // A changed interval counts from now, so it does not fire at once for the time
                // already gone.
                mLastInterval = mStarted && value > 0 ? Clockwise / value : -1;
            }
        }

        /// <summary>
        /// Whole units gone since the start.
        /// </summary>
        public long Clockwise
        {
            get { return (long)Math.Min(mElapsed, mLength); }
        }

        /// <summary>
        /// Whole units left.
        /// </summary>
        public long Countdown
        {
            get { return mLength - Clockwise; }
        }

        internal bool IgnoreTimeScale
        {
            get { return mIgnoreTimeScale; }
        }

        internal bool Removed
        {
            get { return mRemoved; }
            set { mRemoved = value; }
        }

        public bool IsEnd()
        {
            return mElapsed >= mLength;
        }

        public void Pause()
        {
            mPaused = true;
        }

        public void Resume()
        {
            mPaused = false;
        }

        /// <summary>
        /// Starts counting again from 0.
        /// </summary>
        public void Reset()
        {
            mElapsed = 0;
            mLastInterval = -1;
        }

        public void Destroy()
        {
            TimerManager.UnRegister(this);
        }

        /// <summary>
        /// Moves the timer on by deltaTime seconds and runs the callback when due; true when the
        /// timer has ended.
        /// </summary>
        internal bool Tick(float deltaTime)
        {
            if (mPaused)
            {
                return false;
            }
            // The first tick counts as elapsed 0.
            if (mStarted)
            {
                mElapsed += (double)deltaTime * mUnitsPerSecond;
            }
            mStarted = true;

            if (IsEnd())
            {
                mCallback?.Invoke(this);
                return true;
            }
            if (mCallbackInterval > 0)
            {
                long interval = Clockwise / mCallbackInterval;
                if (interval > mLastInterval)
                {
                    mLastInterval = interval;
                    mCallback?.Invoke(this);
                }
            }
            return false;
        }
    }
}
