using SolreLor;
using UnityEngine;

namespace VeltaTia
{
    /// <summary>
    /// The start of the app: the one MonoBehaviour of the "main" scene. It makes ClientApp, gives it
    /// this GameObject as its root and forwards the Unity messages to it.
    /// </summary>
    public class Launcher : MonoBehaviour
    {
        private HotFixAbsClass mScript;

        private void Awake()
        {
            // Added first, so that ClientApp.Awake finds it to listen to the native side.
            gameObject.AddComponent<ClientMessageDisPatcher>();

            mScript = new ClientApp();
            HotFixedObject obj = new HotFixedObject();
            obj.datas = new HotFixedObject.Data[] { new HotFixedObject.Data() { o = gameObject } };
            mScript.Instantiate(obj);
            mScript.Awake();
        }

        private void Start()
        {
            mScript.Start();
        }

        private void Update()
        {
            mScript.Update();
        }

        private void LateUpdate()
        {
            mScript.LateUpdate();
        }

        private void OnDestroy()
        {
            mScript.OnDestory();
        }
    }
}
