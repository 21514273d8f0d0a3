/*
 * Keeps typed preference objects in memory and stores them as JSON strings in PlayerPrefs. Each
 * object is keyed by its type's full name plus an optional suffix, so two values of one type need
 * different suffixes. LoadObject reads and deserializes into the in-memory map, and SetObject and
 * GetObject touch only that map. SaveObject serializes into a pending map that is written right
 * away, and Update also flushes that map every 300 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SolreLor
{
    public class PrefsManager : TSingleton<PrefsManager>
    {
        private Dictionary<string, IPrefs> m_Datas = new Dictionary<string, IPrefs>();
        /// <summary>
        /// Pending writes keyed like m_Datas; saving the same key again replaces the earlier JSON.
        /// </summary>
        private Dictionary<string, string> m_NeedSave = new Dictionary<string, string>();
        /// <summary>
        /// Measured in seconds, since Update adds up Time.deltaTime.
        /// </summary>
        private int m_SaveInterval = 300;//写磁盘延迟时间
        private float m_StartTime = 0;//倒计时
        public void Init()
        {
            m_Datas.Clear();
        }

        public void Clear()
        {
            m_Datas.Clear();
        }

        /// <summary>
        /// Has to be called every frame by an owner for the periodic flush to happen; at 60 fps
        /// about 18000 calls pass between flushes.
        /// </summary>
        public void Update()
        {
            m_StartTime += Time.deltaTime;
            if (m_StartTime < m_SaveInterval)
                return;
            m_StartTime = 0;
            SaveImmediate();
        }
        /// <summary>
        /// 立即保存
        /// </summary>
        public void SaveImmediate()
        {
            if (m_NeedSave.Count == 0)
                return;
            // Copies every pending entry into PlayerPrefs and then empties the queue.
            var enumerator = m_NeedSave.GetEnumerator();
            while (enumerator.MoveNext())
            {
                PlayerPrefs.SetString(enumerator.Current.Key, enumerator.Current.Value);
            }
            m_NeedSave.Clear();
        }

        /// <summary>
        /// 获取存储关键词
        /// </summary>
        private string GetKey<T>(string extendKey = "") where T : IPrefs
        {
            // A type Game.Settings with suffix "1" is stored under "Game.Settings1".
            return typeof(T).FullName + extendKey;
        }

        /// <summary>
        /// 设置对象
        /// </summary>
        /// <param name="extendKey">key扩展</param>
        public void SetObject<T>(T data, string extendKey = "") where T : IPrefs
        {
            string key = GetKey<T>(extendKey);
            if (m_Datas.ContainsKey(key))
                m_Datas[key] = data;
            else
                m_Datas.Add(key, data);
        }
        /// <summary>
        /// 获取对象
        /// </summary>
        public T GetObject<T>(string extendKey = "") where T : IPrefs
        {
            IPrefs obj;

            // Returns default(T) both when nothing was set and when null was stored. Only the
            // in-memory map is consulted, so LoadObject must run first for saved data to appear.
            if (!m_Datas.TryGetValue(GetKey<T>(extendKey), out obj))
                return default(T);

            if (obj == null) return default(T);

            return (T)obj;
        }
       
        /// <summary>
        /// 加载对象
        /// </summary>
        public bool LoadObject<T>(string extendKey = "") where T : IPrefs, new()
        {
            string jsonStr =  PlayerPrefs.GetString(GetKey<T>(extendKey));
            if (string.IsNullOrEmpty(jsonStr))
                return false;
            LogUtils.Log(jsonStr);
            // Deserialized by LitJson's JsonMapper, so T's public members must match what
            // SaveObject wrote.
            T obj = LitJson.JsonMapper.ToObject<T>(jsonStr);
            SetObject<T>(obj,extendKey);
            return true;
        }

        /// <summary>
        /// 保存对象
        /// </summary>
        public bool  SaveObject<T>(T data,string extendKey = "") where T : IPrefs
        {
            if (data == null)
                return false;
            
            string jsonStr = LitJson.JsonMapper.ToJson(data);
            string key = GetKey<T>(extendKey);
            if (m_NeedSave.ContainsKey(key))
                m_NeedSave[key] = jsonStr;
            else
                m_NeedSave.Add(key, jsonStr);
            SaveImmediate();
            return true;
        }
        /// <summary>
        /// 移除对象
        /// </summary>
        public void ClearObject<T>(string extendKey = "") where T : IPrefs
        {
            // Deletes only the saved entry; the in-memory copy from SetObject or LoadObject
            // remains.
            PlayerPrefs.DeleteKey(GetKey<T>(extendKey));
        }

        public bool HasObjectKey<T>(string extendKey = "") where T : IPrefs
        {
            return PlayerPrefs.HasKey(GetKey<T>(extendKey));

        }
    }
}
