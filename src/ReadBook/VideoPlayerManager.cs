/*
 * Singleton that creates and tracks media players keyed by their video GameObject.
 * CreateMediaPlayer returns the object's existing player when no type is requested. Otherwise it
 * resolves Default from the saved preference, builds an AVPro or Unity player, saves the chosen
 * type, initialises the player and records it. ChangeMediaPlayer destroys the object's player and
 * creates the other backend, and Destory and Clear release players and drop them from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolreLor;
using UnityEngine;
using RenderHeads.Media.AVProVideo;

namespace ReadBook
{
    public class VideoPlayerManager : TSingleton<VideoPlayerManager>
    {
        public static bool IsWin8Below()
        {
            return false;
        }

        public static string GetSaveFramePath()
        {
            return PathUtils.CombinePath(PathUtils.TempPath, "media_frame.png");
        }

        private List<IMediaPlayer> mMediaPlayers = new List<IMediaPlayer>();

        /// <summary>
        /// Default maps to AVProMP; any other value passes through, so a saved UnityMP stays
        /// UnityMP.
        /// </summary>
        public MediaPlayerType GetDefaultType(MediaPlayerType type)
        {
            if (type == MediaPlayerType.Default)
            {
                return MediaPlayerType.AVProMP;
            }

            return type;
        }


        public IMediaPlayer CreateMediaPlayer(GameObject video, GameObject disPlayGUI,
            MediaPlayerType type = MediaPlayerType.Default)
        {

            // With an explicit type, an existing player on the same object is not reused; a new
            // one is created and added next to it.
            IMediaPlayer player = FindMedia(video);
            if (player != null && type == MediaPlayerType.Default)
            {
                return player;
            }

            // An explicit UniMP request becomes AVProMP. A saved UniMP preference read below can
            // still reach the UniMP case, which builds a Unity player.
            if (type == MediaPlayerType.UniMP)
            {
                type = MediaPlayerType.AVProMP;
            }

            if (type == MediaPlayerType.Default)
            {
                type = GetDefaultType((MediaPlayerType)SystemPrefs.Current().currentVideoType);
            }


            // Any type not listed gets a Unity player, but that type value is still what gets
            // saved.
            switch (type)
            {
                case MediaPlayerType.AVProMP:
                    player = new AVProMediaPlayer();
                    break;
                case MediaPlayerType.UniMP:
                    type = MediaPlayerType.UnityMP;
                    player = new UnityMediaPlayer();
                    break;
                default:
                    player = new UnityMediaPlayer();
                    break;
            }

            // Saved before Init, so the next Default creation uses this type; UnityMediaPlayer
            // saves UnityMP again once it prepares.
            SystemPrefs.Current().currentVideoType = (int)type;
            SystemPrefs.Current().Save();

            player.Init(video, disPlayGUI);
            mMediaPlayers.Add(player);
            return player;
        }

        /// <summary>
        /// Picks the next backend from the saved type, not from the destroyed player: UnityMP
        /// becomes AVProMP, AVProMP becomes UnityMP, UniMP becomes AVProMP, and anything else
        /// becomes UnityMP. With no existing player it just creates one with the Default type.
        /// </summary>
        public IMediaPlayer ChangeMediaPlayer(GameObject video, GameObject disPlayGUI)
        {
            IMediaPlayer player = FindMedia(video);
            if (player == null)
            {
                return CreateMediaPlayer(video, disPlayGUI);
            }

            player.Destroy();
            mMediaPlayers.Remove(player);

            MediaPlayerType type = MediaPlayerType.Default;
            switch ((MediaPlayerType)SystemPrefs.Current().currentVideoType)
            {
                case MediaPlayerType.UnityMP:
                    type = MediaPlayerType.AVProMP;
                    break;
                case MediaPlayerType.AVProMP:
                    type = MediaPlayerType.UnityMP;
                    break;
                case MediaPlayerType.UniMP:
                    type = MediaPlayerType.AVProMP;
                    break;
                default:
                    type = MediaPlayerType.UnityMP;
                    break;
            }

            return CreateMediaPlayer(video, disPlayGUI, type);
        }

        /// <summary>
        /// Invalid subtitles are ignored. Otherwise the display, created if none was given, is
        /// initialised with the player and started only when its init callback reports completion.
        /// </summary>
        public static void SetSubTitle(IMediaPlayer mediaPlayer, SubTitleDisplay.SubTittle subTittle, SubTitleDisplay subTitleDisplay)
        {
            if (!subTittle.CheckValid())
            {
                return;
            }
            if (subTitleDisplay == null)
            {
                subTitleDisplay = new SubTitleDisplay();
            }
            subTitleDisplay?.Init(mediaPlayer, subTittle, (complete) =>
            {
                if (complete)
                {
                    subTitleDisplay.Start();
                }
            });
        }

        /// <summary>
        /// Linear search by GameObject reference; the first match wins.
        /// </summary>
        private IMediaPlayer FindMedia(GameObject video)
        {
            if (mMediaPlayers == null || mMediaPlayers.Count <= 0)
            {
                return null;
            }

            int i;
            for (i = 0; i < mMediaPlayers.Count; i++)
            {
                if (mMediaPlayers[i].gameObject == video)
                {
                    return mMediaPlayers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// A null player skips Destroy, and Remove then finds nothing to drop.
        /// </summary>
        public void Destory(IMediaPlayer mediaPlayer)
        {
            mediaPlayer?.Destroy();
            mMediaPlayers?.Remove(mediaPlayer);
            mediaPlayer = null;
        }

        /// <summary>
        /// Every tracked player is destroyed before the list is emptied.
        /// </summary>
        public void Clear()
        {
            foreach (var player in mMediaPlayers)
            {
                player.Destroy();
            }
            mMediaPlayers.Clear();
        }
    }
}
