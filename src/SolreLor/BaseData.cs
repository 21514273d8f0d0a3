/*
 * Keeps observable data containers that register themselves in a static list when constructed,
 * hold a list of Subcribe listeners and push changes to them through abstract dispatch hooks.
 * GListData keeps a list and reports one changed item at a time, chosen by index, while
 * GSingleData keeps one value and reports it whole. ClearAll and DestoryAll walk the static
 * registry, so they reach every instance constructed since the registry was last emptied. The
 * UpdateField helpers treat null and MinValue as "no value" markers and leave the target
 * untouched.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolreLor
{
    public abstract class BaseData
    {
        /// <summary>
        /// Subclasses notify subscribers here; an index of -1 means "use the default item", which
        /// GListData resolves to lastIndex.
        /// </summary>
        protected abstract void DispatchMessage(int index = -1);

        /// <summary>
        /// Implementations notify only subscribers that also implement SubcribeClear, passing
        /// typeof(T).
        /// </summary>
        protected abstract void DispatchClearMessage();

        /// <summary>
        /// 订阅者列表
        /// </summary>
        protected List<Subcribe> subcribeList = null;

        /// <summary>
        /// 是否已经修改过
        /// </summary>
        public bool dirty { get; set; }

        public BaseData()
        {
            subcribeList = new List<Subcribe>();
            // Registration happens in the base constructor, so every subclass instance joins
            // AllDatas and stays there until DestoryAll empties the list.
            AllDatas.Add(this);
        }

        /// <summary>
        /// 添加一个订阅者
        /// </summary>
        public void Subcribe(Subcribe subcribe)
        {
            // There is no duplicate check, so subscribing the same object twice makes it receive
            // each notification twice.
            subcribeList.Add(subcribe);
        }

        /// <summary>
        ///订阅者退订
        /// </summary>
        public void UnSubcribe(Subcribe subcribe)
        {
            // Remove drops only the first match, so a listener added twice needs two calls.
            if (subcribeList.Contains(subcribe))
            {
                subcribeList.Remove(subcribe);
            }
        }

        /// <summary>
        /// 清数据
        /// </summary>
        public virtual void Clear()
        {

        }

        /// <summary>
        /// 清理所有数据
        /// </summary>
        public static void ClearAll()
        {
            // Calls the virtual Clear, so each subclass resets its own data and sends its clear
            // notification; the registry itself is kept.
            foreach (BaseData baseData in AllDatas)
            {
                baseData.Clear();
            }
        }

        /// <summary>
        /// Null means the field was absent, so the target keeps its previous value; an empty string
        /// does overwrite it.
        /// </summary>
        public static void UpdateField(string value, ref string target)
        {
            if (value != null)
            {
                target = value;
            }
        }

        public static void UpdateField(int value, ref int target)
        {
            // int.MinValue is the "not provided" marker: a value of 0 overwrites the target, while
            // int.MinValue keeps the old one.
            if (value != int.MinValue)
            {
                target = value;
            }
        }

        public static void UpdateField(long value, ref long target)
        {
            if (value != long.MinValue)
            {
                target = value;
            }
        }

        public static List<BaseData> AllDatas = new List<BaseData>();
        /// <summary>
        /// Empties each instance's subscriber list and then the registry, so a later ClearAll
        /// reaches only instances constructed after this call.
        /// </summary>
        public static void DestoryAll()
        {
            foreach (BaseData baseData in AllDatas)
            {
                baseData.Destory();
            }
            AllDatas.Clear();
        }
        protected abstract void Destory();
    }

    public class GListData<T> : BaseData
    {
        public List<T> dataList;

        /// <summary>
        /// Position of the item DispatchMessage reports by default; -1 while the list is empty.
        /// </summary>
        public int lastIndex;

        public GListData()
        {
            dataList = new List<T>();
            lastIndex = -1;
        }

        /// <summary>
        /// Replaces the first item for which match returns true and notifies with that index;
        /// returns false without notifying on null input or when nothing matches.
        /// </summary>
        public bool Update(System.Func<T, bool> match, T data)
        {
            if (data == null || match == null)
                return false;

            for (int i = 0; i < dataList.Count; i++)
            {
                if (match(dataList[i]))
                {
                    dataList[i] = data;
                    DispatchMessage(i);
                    return true;
                }
            }

            return false;
        }

        public void Update(List<T> datas)
        {
            //先用简单的方法更新
            if (datas == null || datas.Count == 0)
                return;
            dirty = false;
            // Keeps the caller's list itself, not a copy, so later changes the caller makes show
            // through. With three items lastIndex becomes 2 and subscribers receive the last item.
            dataList = datas;
            lastIndex = dataList.Count - 1;
            DispatchMessage();
        }

        public void DispathData()
        {
            DispatchMessage();
        }

        /// <summary>
        /// Returns the new item's position, which is also the item that subscribers receive.
        /// </summary>
        public int Add(T data)
        {
            dataList.Add(data);
            lastIndex = dataList.Count - 1;
            DispatchMessage();
            return lastIndex;
        }

        public override void Clear()
        {
            base.Clear();
            dataList.Clear();
            lastIndex = -1;
            DispatchClearMessage();
        }

        protected override void DispatchMessage(int index = -1)
        {
            for (int i = 0; i < subcribeList.Count; i++)
            {
                // A negative index falls back to lastIndex on the first pass and is no longer
                // negative afterwards, so every subscriber gets the same item; if that index is
                // out of range, nobody is notified.
                index = index < 0 ? lastIndex : index;
                if (index >= 0 && index < dataList.Count)
                    subcribeList[i].OnDataChanged(dataList[index]);
            }
        }
        protected override void DispatchClearMessage()
        {
            for (int i = 0; i < subcribeList.Count; i++)
            {
                if (subcribeList[i] is SubcribeClear)
                    ((SubcribeClear)subcribeList[i]).OnDataClear(typeof(T));
            }
        }

        protected override void Destory()
        {
            subcribeList.Clear();
        }
    }

    public class GSingleData<T> : BaseData
           where T : new()
    {
        public interface UpdateSingle
        {
            void Update(T data);
        }

        public T data;

        public GSingleData() { }

        public override void Clear()
        {
            base.Clear();
            data = default(T);
            DispatchClearMessage();
        }

        public void Update(T data)
        {
            if (data == null)
                return;

            // An incoming value that implements UpdateSingle is merged into the held instance,
            // which is created with new T() if null, so the held reference stays the same across
            // updates.
            if (data is UpdateSingle)
            {
                if (!(this.data != null))
                    this.data = new T();
                (this.data as UpdateSingle).Update(data);
            }
            else
            {
                this.data = data;
            }
            DispatchMessage();
            // dirty is reset only after subscribers have run, so a handler that sets it during
            // notification has its change overwritten.
            dirty = false;
        }

        public void DispathData()
        {
            DispatchMessage();
        }

        protected override void DispatchMessage(int index = -1)
        {
            // The index is ignored; each subscriber receives the current value whole, even when it
            // is null.
            foreach (Subcribe subcribe in subcribeList)
            {
                subcribe.OnDataChanged(this.data);
            }
        }
        protected override void DispatchClearMessage()
        {
            foreach (Subcribe subcribe in subcribeList)
            {
                if (subcribe is SubcribeClear)
                    ((SubcribeClear)subcribe).OnDataClear(typeof(T));
            }
        }

        protected override void Destory()
        {
            subcribeList.Clear();
        }
    }
}
