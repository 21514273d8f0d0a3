/*
 * Runs at once, or defers, callbacks that native-side code hands back to Unity. Each command wraps
 * an Action of zero to five arguments together with its captured values. NativeCommonSet either
 * invokes a command on Add or queues it until ProcessCommand, which ClientApp calls every fifth
 * frame. BaseNativeCommond carries the run mode and a string key, and also compares two commands
 * by that key.
 */
using VeltaTia;
using UnityEngine;

using System;
using System.Collections.Generic;

namespace SolreLor
{
    public class NativeCommonSet
    {
        private HashSet<BaseNativeCommond> nativeCommonds = new HashSet<BaseNativeCommond>();

        /// <summary>
        /// Commands of type Immediately run synchronously inside Add and are never stored; a null
        /// command throws when mType is read.
        /// </summary>
        public void Add(BaseNativeCommond commond)
        {
            if (commond.mType == NativeCommonType.Immediately)
            {
                commond.OnAction();
            }
            else
            {
                // Removing and then adding an already-present command leaves a single entry for
                // it.
                if (nativeCommonds.Contains(commond))
                {
                    nativeCommonds.Remove(commond);
                }
                nativeCommonds.Add(commond);
            }
        }

        public void ProcessCommand()
        {
            // HashSet order is not insertion order, so queued commands may run in any order. An
            // action that adds a deferred command during this loop queues it for the next drain.
            var pending = nativeCommonds;
            // Swapping in a fresh set before the loop keeps Add from changing the set being
            // enumerated, which would throw.
            nativeCommonds = new HashSet<BaseNativeCommond>();
            foreach (var commond in pending)
            {
                commond?.OnAction();
            }
            // The drained set is cleared only after every action has run.
            pending.Clear();
        }

        /// <summary>
        /// Drops queued commands without running them; ClientApp calls this in Awake and OnDestory.
        /// </summary>
        public void Clear()
        {
            nativeCommonds.Clear();
        }
    }

    public abstract class BaseNativeCommond : IEqualityComparer<BaseNativeCommond>
    {
        public NativeCommonType mType;
        /// <summary>
        /// Set from action.ToString(), which for a delegate is its type name, so commands built
        /// from the same Action type share a key.
        /// </summary>
        public string mKey;

        public BaseNativeCommond(NativeCommonType type, string key)
        {
            mType = type;
            mKey = key;
        }

        public abstract void OnAction();

        /// <summary>
        /// Key comparison for use as an IEqualityComparer: a null on either side is never equal,
        /// even null against null.
        /// </summary>
        public bool Equals(BaseNativeCommond x, BaseNativeCommond y)
        {
            if (x == null || y == null)
            {
                return false;
            }
            return x.mKey.Equals(y.mKey);
        }

        /// <summary>
        /// Consistent with Equals because it hashes only mKey; it throws if obj or its key is null.
        /// </summary>
        public int GetHashCode(BaseNativeCommond obj)
        {
            return obj.mKey.GetHashCode();
        }
    }

    public class NativeCommond : BaseNativeCommond
    {
        public Action commondAction;

        /// <summary>
        /// action must not be null. The base call reads action.ToString() before the body runs, so
        /// a null throws here, and the null check in OnAction only matters if commondAction is
        /// later reassigned through the public field.
        /// </summary>
        public NativeCommond(NativeCommonType type, Action action) : base(type, action.ToString())
        {
            commondAction = action;
        }

        public override void OnAction()
        {
            if (commondAction != null)
            {
                commondAction.Invoke();
            }
        }
    }

    public class NativeCommond<T> : BaseNativeCommond
    {
        public T param;
        public Action<T> commondAction;

        /// <summary>
        /// Arguments are captured at construction and passed to the action when it runs, so a
        /// deferred command sees the values it was built with.
        /// </summary>
        public NativeCommond(NativeCommonType type, Action<T> action, T param) : base(type, action.ToString())
        {
            this.param = param;
            commondAction = action;
        }

        public override void OnAction()
        {
            if (commondAction != null)
            {
                commondAction.Invoke(param);
            }
        }
    }

    public class NativeCommond<T1, T2> : BaseNativeCommond
    {
        public T1 param1;
        public T2 param2;

        public Action<T1, T2> commondAction;

        public NativeCommond(NativeCommonType type, Action<T1, T2> action, T1 param1, T2 param2) : base(type, action.ToString())
        {
            this.param1 = param1;
            this.param2 = param2;
            commondAction = action;
        }

        public override void OnAction()
        {
            if (commondAction != null)
            {
                commondAction.Invoke(param1, param2);
            }
        }
    }

    public class NativeCommond<T1, T2, T3> : BaseNativeCommond
    {
        public T1 param1;
        public T2 param2;
        public T3 param3;

        public Action<T1, T2, T3> commondAction;

        public NativeCommond(NativeCommonType type, Action<T1, T2, T3> action, T1 param1, T2 param2, T3 param3) : base(type, action.ToString())
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            commondAction = action;
        }

        public override void OnAction()
        {
            if (commondAction != null)
            {
                commondAction.Invoke(param1, param2, param3);
            }
        }
    }

    public class NativeCommond<T1, T2, T3, T4> : BaseNativeCommond
    {
        public T1 param1;
        public T2 param2;
        public T3 param3;
        public T4 param4;

        public Action<T1, T2, T3, T4> commondAction;

        public NativeCommond(NativeCommonType type, Action<T1, T2, T3, T4> action, T1 param1, T2 param2, T3 param3, T4 param4) : base(type, action.ToString())
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            this.param4 = param4;
            commondAction = action;
        }

        public override void OnAction()
        {
            if (commondAction != null)
            {
                commondAction.Invoke(param1, param2, param3, param4);
            }
        }
    }

    public class NativeCommond<T1, T2, T3, T4, T5> : BaseNativeCommond
    {
        public T1 param1;
        public T2 param2;
        public T3 param3;
        public T4 param4;
        public T5 param5;

        public Action<T1, T2, T3, T4, T5> commondAction;

        public NativeCommond(NativeCommonType type, Action<T1, T2, T3, T4, T5> action, T1 param1, T2 param2, T3 param3, T4 param4, T5 param5) : base(type, action.ToString())
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            this.param4 = param4;
            this.param5 = param5;
            commondAction = action;
        }

        public override void OnAction()
        {
            if (commondAction != null)
            {
                commondAction.Invoke(param1, param2, param3, param4, param5);
            }
        }
    }
}
