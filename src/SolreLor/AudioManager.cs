/*
 * Plays, tracks and tears down Unity audio clips. Each clip gets its own AudioSource under the
 * client app object, and mAudioList keys it by clip name. Clips come from an AudioClip, a resource
 * path, a configured AUDIO_TYPE or a URL download, and every route ends in Play(AudioClip).
 * Per-type volumes live in AudioVolume and are saved in PlayerPrefs, and a playing Single clip
 * turns down all other types until it ends or is stopped. Non-looping clips get a DelayInfo entry
 * that Update polls to clean up and fire the callback once the source stops, so Init must run
 * before Play and Update must be called regularly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolreLor
{
    public class AudioManager : TSingleton<AudioManager>
    {
        public enum AudioType
        {
            /// <summary>
            /// BEGIN and MAX bound the loops and size the per-type arrays. BEGIN is index 0, so it
            /// also gets a volume slot and a PlayerPrefs key.
            /// </summary>
            BEGIN,
            /// <summary> 音效 </summary>
            Effect,
            /// <summary> 背景音乐 </summary>
            Background,
            /// <summary> 环境音 </summary> 
            Ambient,
            /// <summary> 单独声音(如22题的阅读)，播放时其它声音音量降低 </summary>
            Single,
            NotMute,
            /// <summary> 播放题目声音 </summary>
            Question,

            /// <summary>
            /// Not a playable type. Its integer value is the length of AudioRecordFlag and
            /// AudioVolume.
            /// </summary>
            MAX,
        }

        /// <summary>
        /// Maps clip name to its playing object. Clips from PlayFromUrl are renamed to their URL,
        /// so for them the key is the URL. An entry keeps the callback and type it was first
        /// registered with, even when the same name is replayed later.
        /// </summary>
        private Dictionary<string, AudioInfo> mAudioList = new Dictionary<string, AudioInfo>();
        // 记录需要延后执行的回调
        private List<DelayInfo> DelayList = new List<DelayInfo>();

        /// <summary>
        /// Parent for every created audio GameObject. It is null until Init runs, and Play fails on
        /// it before then.
        /// </summary>
        private GameObject mClientApp;

        /// <summary>
        /// PlayerPrefs key per AudioType, indexed by the enum's integer value and built in the
        /// constructor.
        /// </summary>
        private string[] AudioRecordFlag = new string[(int)AudioType.MAX];
        /// <summary>
        /// Current volume per AudioType. New sources start at this value, and Single playback
        /// scales every other entry by 0.2 and then back by 5.
        /// </summary>
        private float[] AudioVolume = new float[(int)AudioType.MAX];
        /// <summary>
        /// One shared name for every audio GameObject this manager creates, fixed once by Init.
        /// </summary>
        private string mAudioObjName;

        //默认音量
        public AudioManager()
        {
            // Loads each type's saved volume. A type with no saved key defaults to full volume, 1.
            for (AudioType i = AudioType.BEGIN; i < AudioType.MAX; ++i)
            {
                string sKey = StringUtils.LinkText(i.ToString(), "_VOLUME");
                AudioRecordFlag[(int)i] = sKey;
                if (!PlayerPrefs.HasKey(sKey))
                {
                    AudioVolume[(int)i] = 1f;
                }
                else
                {
                    AudioVolume[(int)i] = PlayerPrefs.GetFloat(sKey);
                }
            }
        }

        /// <summary>
        /// Builds the object name from "audio" and a fresh id, and stores the parent that Play
        /// attaches sources to.
        /// </summary>
        public void Init(GameObject clientApp)
        {
            mAudioObjName = StringUtils.LinkText("audio", Tools.GetGuidUI64().ToString());
            mClientApp = clientApp;
        }

        /// <summary> \brief 播放
        /// \param clip 音频源
        /// \param loop 循环
        /// \param stopSameName 停止相同名的音频
        /// \return AudioSource
        ///</summary>
        public AudioSource Play(AudioClip clip, bool loop = false, bool stopSameName = true, System.Action callBack = null, AudioType audioType = AudioType.Effect)
        {
            try
            {
                if (clip == null)
                {
                    return null;
                }

                GameObject obj = null;
                AudioSource source = null;
                // With stopSameName and an existing entry, the old source is stopped and reused,
                // so only one sound per name plays. Otherwise a new object is made, but it is
                // added to mAudioList only when the name is new. A second same-name source started
                // with stopSameName false therefore cannot be reached by name through Stop, Pause
                // or SetPlayTime.
                bool containKey = mAudioList.ContainsKey(clip.name);
                if (stopSameName && containKey)
                {
                    obj = mAudioList[clip.name].AudioObj;
                    source = mAudioList[clip.name].AudioSource;
                    source.Stop();
                }
                else
                {
                    obj = new GameObject(mAudioObjName);
                    source = obj.AddComponent<AudioSource>();
                    obj.transform.parent = mClientApp.transform;
                    if (!containKey)
                    {
                        mAudioList.Add(clip.name, new AudioInfo(obj, source, callBack, audioType));
                    }
                }

                source.clip = clip;
                // Takes the current stored volume of the requested type. This may already be
                // reduced by 0.2 if a Single clip is playing.
                source.volume = AudioVolume[(int)audioType];

                if (audioType == AudioType.Single)
                {
                    // Ducks every non-Single type to 20 %: a type at 0.8 drops to 0.16. The
                    // matching factor of 5 on completion or stop brings it back to 0.8.
                    SetVolumePerExcept(AudioType.Single, 0.2f, false);
                }
                source.Play();
                source.loop = loop;
                // Only non-looping clips get a completion action. Looping ones play until stopped
                // and never run callBack.
                if (!loop)
                {
                    System.Action delayFunc = () =>
                    {
                        if (source != null && source.clip != null)
                        {
                            // Prefers the type stored in the registry, because a reused entry
                            // keeps its first registration's type, and falls back to this call's
                            // type when the entry is gone.
                            AudioType curType = mAudioList.TryGetValue(source.clip.name, out var curInfo) ? curInfo.AudioType : audioType;
                            mAudioList.Remove(source.clip.name);
                            Object.Destroy(obj);
                            // Downloaded clips (named by URL) are destroyed with their object
                            // unless they are Question audio, which is kept for reuse.
                            if (source.clip.name.StartsWith("http") && curType != AudioType.Question)
                            {
                                Object.DestroyImmediate(source.clip, true);
                            }
                            if (audioType == AudioType.Single)
                            {
                                SetVolumePerExcept(AudioType.Single, 5f, false);
                            }
                            callBack?.Invoke();
                        }
                    };

                    // Keeps at most one pending action per source. Replaying on a reused source
                    // replaces the earlier action, so the earlier call's callback never runs.
                    DelayInfo delay = this.DelayList.Find((DelayInfo item) =>
                    {
                        return item.AudioSource == source;
                    });
                    if (delay == null)
                    {
                        this.DelayList.Add(new DelayInfo(source, delayFunc));
                    }
                    else
                    {
                        delay.DelayAction = delayFunc;
                    }
                }

                // When game time is stopped, the clip starts paused through Pause, which also
                // marks its DelayInfo paused. This keeps Update from treating it as finished.
                if (Tools.GetTimeScale() <= 0 && clip != null)
                {
                    Pause(clip.name, true);
                }
                return source;
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
                return null;
            }
        }

        /// <summary> \brief 播放
        /// \param path clip路径
        /// \param loop 循环
        /// \param stopSameName 停止相同名的音频
        /// \return AudioSource
        ///</summary>
        public AudioSource Play(string path, bool loop = false, bool stopSameName = true, System.Action callBack = null, AudioType audioType = AudioType.Effect)
        {
            try
            {
                // Only one Single clip may be registered at a time. A second Single request
                // returns null without loading anything.
                if (audioType == AudioType.Single)
                {
                    foreach (var kvp in mAudioList)
                    {
                        if (kvp.Value.AudioType == AudioType.Single)
                        {
                            return null;
                        }
                    }
                }

                // A load that yields null returns null without playing or invoking the callback.
                AudioClip clip = RAudio.Singleton.Load(path);
                if (clip != null)
                {
                    return Play(clip, loop, stopSameName, callBack, audioType);
                }
                return null;
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
                return null;
            }
        }
        /// <summary>
        /// Looks up path, loop, stop-same and type from AudioConfig for this key, then plays
        /// through the config overload.
        /// </summary>
        public AudioSource Play(AUDIO_TYPE type, System.Action callBack = null)
        {
            var audioData = AudioConfig.Singleton.GetAudioConfig(type);
            return Play(audioData, callBack);
        }

        public AudioSource Play(AudioConfigData audioData, System.Action callBack = null)
        {
            if (audioData == null) return null;
            // The config's integer type is cast straight to AudioType, so its numbers must match
            // this enum's order.
            return Play(audioData.path, audioData.loop, audioData.stopSame, callBack, (AudioType)audioData.type);
        }

        /// <summary>
        /// Updates every registered source of the type and the stored default for future plays.
        /// With save false the change lasts only for this session.
        /// </summary>
        public void SetVolume(AudioType audioType, float volume, bool save = true)
        {
            foreach (var kvp in mAudioList)
            {
                if (kvp.Value.AudioType == audioType)
                {
                    kvp.Value.AudioSource.volume = volume;
                }
            }
            AudioVolume[(int)audioType] = volume;
            if (save)
            {
                PlayerPrefs.SetFloat(AudioRecordFlag[(int)audioType], volume);
            }
        }

        /// <summary>
        /// Multiplies, rather than sets, all live sources and stored volumes of every other type.
        /// The Single ducking therefore relies on 0.2 and 5 cancelling out.
        /// </summary>
        private void SetVolumePerExcept(AudioType audioType, float perVolume, bool save = true)
        {
            foreach (var kvp in mAudioList)
            {
                if (kvp.Value.AudioType != audioType)
                {
                    kvp.Value.AudioSource.volume *= perVolume;
                }
            }

            for (int i = 0; i < AudioVolume.Length; i++)
            {
                if (i != (int)audioType)
                {
                    AudioVolume[i] *= perVolume;
                    if (save)
                    {
                        // With save true this writes the stored value multiplied by perVolume a
                        // second time. Callers shown here all pass false.
                        PlayerPrefs.SetFloat(AudioRecordFlag[i], AudioVolume[i] * perVolume);
                    }
                }
            }
        }


        /// <summary>
        /// Returns the stored volume, which is the ducked value while a Single clip plays.
        /// </summary>
        public float GetVolume(AudioType audioType)
        {
            return AudioVolume[(int)audioType];
        }

        /// <summary> \brief 静音切换
        ///</summary>
        public void SwitchMute(AudioType audioType)
        {
            // A volume of exactly 0 becomes 1, and any other value becomes 0. A type at 0.5 muted
            // and unmuted comes back at 1, not 0.5.
            var volume = AudioVolume[(int)audioType] == 0f ? 1f : 0f;
            SetVolume(audioType, volume, true);
        }

        /// <summary>
        /// 通过类型 停止声音
        /// </summary>
        /// <param name="audioType"></param>
        /// <param name="callAction"></param>
        public void StopByType(AudioType audioType, bool callAction = false)
        {
            // Entries cannot be removed from a Dictionary while it is enumerated, so the survivors
            // are collected into a new dictionary that replaces the old one.
            try
            {
                Dictionary<string, AudioInfo> tempList = new Dictionary<string, AudioInfo>();
                foreach (var kvp in mAudioList)
                {
                    if (kvp.Value.AudioType == audioType)
                    {
                        kvp.Value.AudioSource.Stop();
                        if (audioType == AudioType.Single)
                        {
                            // Restores the other types' volume for each stopped Single entry.
                            // Play(string) lets only one register, so this normally runs once.
                            SetVolumePerExcept(AudioType.Single, 5f, false);
                        }
                        // Dropping the DelayInfo keeps Update from later running cleanup and the
                        // completion callback for this source. The callback then fires only when
                        // callAction is true.
                        this.DelayList.RemoveAll((DelayInfo item) =>
                        {
                            return item.AudioSource == kvp.Value.AudioSource;
                        });
                        if (callAction)
                        {
                            kvp.Value.OnComplete?.Invoke();
                        }
                        Object.Destroy(kvp.Value.AudioObj);
                        // Unlike Stop and StopAll, this destroys URL-named clips even for Question
                        // audio.
                        if (kvp.Value.AudioSource.clip.name.StartsWith("http"))
                        {
                            Object.DestroyImmediate(kvp.Value.AudioSource.clip, true);
                        }

                    }
                    else
                    {
                        tempList.Add(kvp.Key, kvp.Value);
                    }
                }
                mAudioList.Clear();
                mAudioList = tempList;
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
            }
        }

        /// <summary> \brief 停止全部音频
        ///</summary>
        public void StopAll(bool callAction = false)
        {
            try
            {
                // Clearing every pending action first means no completion callbacks come from
                // Update for these sources. They fire only through callAction.
                this.DelayList.Clear();
                foreach (var kvp in mAudioList)
                {
                    kvp.Value.AudioSource.Stop();
                    if (kvp.Value.AudioType == AudioType.Single)
                    {
                        SetVolumePerExcept(AudioType.Single, 5f, false);
                    }
                    if (callAction)
                    {
                        kvp.Value.OnComplete?.Invoke();
                    }
                    Object.Destroy(kvp.Value.AudioObj);
                    if (kvp.Value.AudioSource.clip.name.StartsWith("http"))
                    {
                        if (kvp.Value.AudioType != AudioType.Question)//需要缓存
                        {
                            Object.DestroyImmediate(kvp.Value.AudioSource.clip, true);
                        }
                    }
                }
                mAudioList.Clear();
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
            }
        }

        /// <summary> \brief 停止单个音频
        /// \param name 音频的名
        ///</summary>
        public void Stop(string name, bool callAction = false)
        {
            try
            {
                // Unknown names are ignored, so stopping something already finished is harmless.
                if (!mAudioList.TryGetValue(name, out var record))
                {
                    return;
                }
                record.AudioSource.Stop();
                this.DelayList.RemoveAll((DelayInfo item) =>
                {
                    return item.AudioSource == record.AudioSource;
                });
                if (callAction)
                {
                    record.OnComplete?.Invoke();
                }
                // The type is read before the entry is removed, because it decides both un-ducking
                // and whether the clip is destroyed.
                var type = mAudioList[name].AudioType;
                if (type == AudioType.Single)
                {
                    SetVolumePerExcept(AudioType.Single, 5f, false);
                }
                mAudioList.Remove(name);
                Object.Destroy(record.AudioObj);
                if (name.StartsWith("http") && type != AudioType.Question)
                {
                    Object.DestroyImmediate(record.AudioSource.clip, true);
                }
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
            }
        }

        /// <summary>
        /// False both for unknown names and for registered sources that are paused or stopped.
        /// </summary>
        public bool IsPlay(string name)
        {
            if (!mAudioList.ContainsKey(name))
            {
                return false;
            }
            return mAudioList[name].AudioSource.isPlaying;
        }

        /// <summary> \brief 暂停全部音频
        /// \param pause true暂停false继续
        ///</summary>
        public void PauseAll(bool pause)
        {
            // AudioSource.isPlaying is false while paused, so IsPause is set on the matching
            // DelayInfo. Without it, Update would see the paused clip as finished and run its
            // cleanup.
            foreach (var kvp in mAudioList)
            {
                if (pause)
                {
                    kvp.Value.AudioSource.Pause();
                }
                else
                {
                    kvp.Value.AudioSource.UnPause();
                }

                DelayInfo delay = this.DelayList.Find((DelayInfo item) =>
                {
                    return item.AudioSource == kvp.Value.AudioSource;
                });
                if (delay != null)
                {
                    delay.IsPause = pause;
                }
            }
        }

        /// <summary>
        /// 暂停或取消暂停指定类型的音频
        /// </summary>
        /// <param name="type"></param>
        /// <param name="pause"></param>
        public void PauseByType(AudioType type, bool pause)
        {
            // Same pause handling as PauseAll, limited to entries whose stored type matches.
            foreach (var kvp in mAudioList)
            {
                if (kvp.Value.AudioType == type)
                {
                    if (pause)
                    {
                        kvp.Value.AudioSource.Pause();
                    }
                    else
                    {
                        kvp.Value.AudioSource.UnPause();
                    }

                    DelayInfo delay = this.DelayList.Find((DelayInfo item) =>
                    {
                        return item.AudioSource == kvp.Value.AudioSource;
                    });
                    if (delay != null)
                    {
                        delay.IsPause = pause;
                    }
                }
            }
        }

        public void Pause(string clipName, bool bPause = true)
        {
            try
            {
                // Null, empty or unregistered names are ignored.
                if (!string.IsNullOrEmpty(clipName) && mAudioList.ContainsKey(clipName))
                {
                    var audioInfo = mAudioList[clipName];
                    if (bPause)
                    {
                        audioInfo.AudioSource.Pause();
                    }
                    else
                    {
                        audioInfo.AudioSource.UnPause();
                    }

                    DelayInfo delay = this.DelayList.Find((DelayInfo item) =>
                    {
                        return item.AudioSource == audioInfo.AudioSource;
                    });
                    if (delay != null)
                    {
                        delay.IsPause = bPause;
                    }
                }
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
            }
        }

        /// <summary>
        /// Loads the configured clip only to learn its name, which is the registry key. Whether
        /// that entry was started from this config is not checked.
        /// </summary>
        public void Pause(AUDIO_TYPE type, bool bPause)
        {
            var audioData = AudioConfig.Singleton.GetAudioConfig(type);
            var clip = RAudio.Singleton.Load(audioData.path);
            Pause(clip != null ? clip.name : null, bPause);
        }

        /// <summary>
        /// Length in seconds of the whole clip, not the time left. It returns 0 when the name is
        /// not registered.
        /// </summary>
        public float GetAudioDuring(string name)
        {
            if (mAudioList.TryGetValue(name, out var record))
            {
                return record.AudioSource.clip.length;
            }
            return 0f;
        }
        //http
        public void PlayFromUrl(string url, bool tryOgg = false, System.Action loadComplete = null,
            System.Action loadFailed = null, System.Action playComplete = null, float time = 0,
            AudioType audioType = AudioType.NotMute)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // If the URL is already registered, the existing source is unpaused and moved to time
            // instead of being downloaded again. No load callback fires in that case.
            if (mAudioList.TryGetValue(url, out var record))
            {
                record.AudioSource.UnPause();
                SetPlayTime(url, time);
                return;
            }

            // tryOgg first requests url plus ".ogg" and falls back to the plain URL on failure. A
            // URL already ending in ".ogg" skips that attempt.
            if (tryOgg && url.EndsWith(".ogg")) tryOgg = false;
            System.Action download = () =>
            {
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(url, (remoteUrl, clip) =>
                {
                    // A download that returns a null clip ends silently, with neither loadComplete
                    // nor loadFailed called.
                    if (clip == null)
                    {
                        return;
                    }
                    // Renaming the clip to the URL makes the URL the registry key, and lets the
                    // "http" prefix checks destroy the clip on cleanup.
                    clip.name = url;
                    Play(clip, false, true, playComplete, audioType);
                    SetPlayTime(url, time);
                    loadComplete?.Invoke();
                }, null, re =>
                {
                    loadFailed?.Invoke();
                });
            };

            if (tryOgg)
            {
                string oggUrl = StringUtils.LinkText(url, ".ogg");
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(oggUrl, (remoteUrl, clip) =>
                {
                    if (clip == null)
                    {
                        return;
                    }
                    // On this ogg path loadComplete runs before Play. The plain-URL path above
                    // runs it after Play and seeking.
                    loadComplete?.Invoke();
                    clip.name = url;
                    Play(clip, false, true, playComplete, audioType);
                    SetPlayTime(url, time);
                }, null, remotUrl =>
                {
                    download();
                });
            }
            else
            {
                download();
            }
        }
        /// <summary>
        /// Same flow as the plain-callback overload, but loadComplete receives the downloaded clip.
        /// </summary>
        public void PlayFromUrl(string url, bool tryOgg = false, System.Action<AudioClip> loadComplete = null,
            System.Action loadFailed = null, System.Action playComplete = null, float time = 0,
            AudioType audioType = AudioType.NotMute)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            if (mAudioList.TryGetValue(url, out var record))
            {
                record.AudioSource.UnPause();
                SetPlayTime(url, time);
                return;
            }

            if (tryOgg && url.EndsWith(".ogg")) tryOgg = false;
            System.Action download = () =>
            {
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(url, (remoteUrl, clip) =>
                {
                    if (clip == null)
                    {
                        return;
                    }
                    clip.name = url;
                    Play(clip, false, true, playComplete, audioType);
                    SetPlayTime(url, time);
                    loadComplete?.Invoke(clip);
                }, null, re =>
                {
                    loadFailed?.Invoke();
                });
            };

            if (tryOgg)
            {
                string oggUrl = StringUtils.LinkText(url, ".ogg");
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(oggUrl, (remoteUrl, clip) =>
                {
                    if (clip == null)
                    {
                        return;
                    }
                    loadComplete?.Invoke(clip);
                    clip.name = url;
                    Play(clip, false, true, playComplete, audioType);
                    SetPlayTime(url, time);
                }, null, remotUrl =>
                {
                    download();
                });
            }
            else
            {
                download();
            }
        }

        /// <summary>
        /// Same flow again, but loadComplete receives the AudioSource from Play, which is null if
        /// Play failed.
        /// </summary>
        public void PlayFromUrl(string url, bool tryOgg = false, System.Action<AudioSource> loadComplete = null,
            System.Action loadFailed = null, System.Action playComplete = null, float time = 0,
            AudioType audioType = AudioType.NotMute)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            if (mAudioList.TryGetValue(url, out var record))
            {
                record.AudioSource.UnPause();
                SetPlayTime(url, time);
                return;
            }

            if (tryOgg && url.EndsWith(".ogg")) tryOgg = false;
            System.Action download = () =>
            {
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(url, (remoteUrl, clip) =>
                {
                    if (clip == null)
                    {
                        return;
                    }
                    clip.name = url;
                    AudioSource source = Play(clip, false, true, playComplete, audioType);
                    SetPlayTime(url, time);
                    loadComplete?.Invoke(source);
                }, null, re =>
                {
                    loadFailed?.Invoke();
                });
            };

            if (tryOgg)
            {
                string oggUrl = StringUtils.LinkText(url, ".ogg");
                DownLoaderTools.Create<AudioDownLoader>().DownLoad(oggUrl, (remoteUrl, clip) =>
                {
                    if (clip == null)
                    {
                        return;
                    }
                    clip.name = url;
                    AudioSource source = Play(clip, false, true, playComplete, audioType);
                    SetPlayTime(url, time);
                    loadComplete?.Invoke(source);
                }, null, remotUrl =>
                {
                    download();
                });
            }
            else
            {
                download();
            }
        }


        /// <summary>
        /// Reuses the clip of a registered entry for this URL. Otherwise it downloads the clip
        /// without playing or registering it, and does not rename it.
        /// </summary>
        public void LoadAudioClip(string url, System.Action<AudioClip> complete, System.Action failed)
        {
            if (mAudioList.TryGetValue(url, out var record))
            {
                complete?.Invoke(record.AudioSource.clip);
                return;
            }

            DownLoaderTools.Create<AudioDownLoader>().DownLoad(url, (remoteUrl, clip) =>
            {
                complete?.Invoke(clip);
            }, null, remotUrl =>
            {
                failed?.Invoke();
            });
        }

        /// <summary>
        /// Seeks in seconds, clamped to the clip: a time of 12 on a 10-second clip becomes 10, and
        /// -1 becomes 0.
        /// </summary>
        public void SetPlayTime(string clipName, float time)
        {
            if (!mAudioList.TryGetValue(clipName, out var record))
            {
                return;
            }

            if (time < 0)
            {
                time = 0;
            }
            if (time > record.AudioSource.clip.length)
            {
                time = record.AudioSource.clip.length;
            }
            record.AudioSource.time = time;
        }
        /// <summary>
        /// Seeks in samples, not seconds. An int argument picks this overload, so SetPlayTime(name,
        /// 3) moves to sample 3.
        /// </summary>
        public void SetPlayTime(string clipName, int time)
        {
            try
            {
                if (!mAudioList.TryGetValue(clipName, out var record))
                {
                    return;
                }
                if (time < 0)
                {
                    time = 0;
                }
                if (time > record.AudioSource.clip.samples)
                {
                    time = record.AudioSource.clip.samples;
                }
                record.AudioSource.timeSamples = time;
            }
            catch (System.Exception e)
            {
                LogUtils.LogException(e);
            }
        }

        /// <summary>
        /// Registry record for one playing clip. The callback and type are fixed at creation.
        /// </summary>
        private struct AudioInfo
        {
            public GameObject AudioObj { get; private set; }
            public AudioSource AudioSource { get; private set; }
            public System.Action OnComplete { get; private set; }
            public AudioType AudioType { get; private set; }

            public AudioInfo(GameObject audioObj, AudioSource source, System.Action complete, AudioType audioType)
            {
                AudioObj = audioObj;
                AudioSource = source;
                OnComplete = complete;
                AudioType = audioType;
            }
        }

        /// <summary>
        /// A class rather than a struct, so a result from List.Find is the stored object itself and
        /// changes to DelayAction and IsPause stick.
        /// </summary>
        private class DelayInfo
        {
            public DelayInfo(AudioSource source, System.Action action)
            {
                this.AudioSource = source;
                this.DelayAction = action;
                this.IsPause = false;
            }

            public AudioSource AudioSource { get; private set; }
            public System.Action DelayAction { get; set; }
            public bool IsPause { get; set; }
        }


        /// <summary>
        /// The only place where a non-looping clip's end is detected. Nothing happens unless some
        /// caller runs it, typically once per frame.
        /// </summary>
        public void Update()
        {
            if (this.DelayList.Count <= 0)
            {
                return;
            }
            // Walks backwards so RemoveAt does not shift entries that are still to be visited.
            for (int i = this.DelayList.Count - 1; i >= 0; --i)
            {
                DelayInfo delay = this.DelayList[i];
                // Sources destroyed elsewhere compare equal to null in Unity, so their entries are
                // dropped without running the action.
                if (delay == null || delay.AudioSource == null)
                {
                    this.DelayList.RemoveAt(i);
                    continue;
                }

                if (delay.IsPause)
                {// 暂停时停止倒计时
                    continue;
                }

                if (!delay.AudioSource.isPlaying)
                {
                    this.DelayList.RemoveAt(i);
                    if (delay.DelayAction != null)
                    {
                        delay.DelayAction.Invoke();
                    }
                    // The action may call Play or Stop, which add or remove entries. Clamping i to
                    // the new count keeps the next --i inside the list.
                    i = Mathf.Min(i, this.DelayList.Count);
                }
            }
        }
    }
}
