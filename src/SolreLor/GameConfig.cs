using System;
using System.IO;
using LitJson;
using UnityEngine;

namespace SolreLor
{
    /// <summary>
    /// Build settings, read once from StreamingAssets/GameConfig.json. A missing file or key keeps
    /// the default: a Debug build for the UNKNOW environment, whose server address comes from
    /// api.xml.
    /// </summary>
    public class GameConfig : TSingleton<GameConfig>
    {
        private const string FileName = "GameConfig.json";

        private GameModel mModel = GameModel.Debug;
        private string mLocalEnvironment = "UNKNOW";

        /// <summary>
        /// The environment (HostType name) in use; starts as LocalEnvironment and follows the
        /// server switch.
        /// </summary>
        public string Environment { get; set; }

        /// <summary>
        /// The environment the build was made for.
        /// </summary>
        public string LocalEnvironment
        {
            get { return mLocalEnvironment; }
        }

        /// <summary>
        /// App version shown to the user.
        /// </summary>
        public string Version { get; private set; } = "1.0.0";

        /// <summary>
        /// Version of the installed app package, sent to the server as "appVersion".
        /// </summary>
        public string LocalVersion { get; private set; } = "1.0.0";

        /// <summary>
        /// Logs each request and reply when true.
        /// </summary>
        public bool ShowLogFlag { get; private set; }

        public GameModel GetModel()
        {
            return mModel;
        }

        protected override void InitSingleton()
        {
            string path = PathUtils.CombinePath(Application.streamingAssetsPath, FileName);
            if (File.Exists(path))
            {
                JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
                mModel = (GameModel)Enum.Parse(typeof(GameModel), Read(data, "model", mModel.ToString()), true);
                mLocalEnvironment = Read(data, "environment", mLocalEnvironment);
                Version = Read(data, "version", Version);
                LocalVersion = Read(data, "localVersion", LocalVersion);
                ShowLogFlag = Read(data, "showLog", "false").StringToBool();
            }
            Environment = mLocalEnvironment;
        }

        private static string Read(JsonData data, string key, string defaultValue)
        {
            if (!data.Keys.Contains(key) || data[key] == null)
            {
                return defaultValue;
            }
            return data[key].ToString();
        }
    }
}
