/*
 * Resource adapter that, once loading succeeds, loads the scene named "main" and logs it, unless
 * that scene is already active.
 */
using SolreLor;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ReadBook
{
    // myprefab->commonprefab->resource
    public class ReadBookResourceAdapter : DefaultResourceAdapter
    {
        protected override void OnLoadSuccessed()
        {
            // 资源加载进来到游戏根目录，需要跳回到游戏主场景
            var activeScene = SceneManager.GetActiveScene();
            // Checked by name only, so an active scene called main is not reloaded.
            if (activeScene.name != "main")
            {
                SceneManager.LoadScene("main");
                LogUtils.Log("OnLoadSuccessed main scene");
            }

        }
    }
}
