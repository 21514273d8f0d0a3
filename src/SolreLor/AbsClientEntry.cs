/*
 * Defines the client entry that ClientApp picks by name and drives. It is told when resources are
 * ready, when the game is initialised, of each native callback and of teardown, and it supplies
 * optional adapters. Each adapter property returns null unless a subclass overrides it.
 */
using SolreLor;
using LitJson;
using UnityEngine;
using System;
namespace SolreLor
{
    public abstract class AbsClientEntry
    {
        public abstract void OnResourceInitComplete();
        public abstract void OnInitGameComplete(GameObject gameObject);
        public abstract void ClientCallBack(Action<BaseNativeCommond> cmd, string funcName, JsonData param);
        public abstract void OnDestory();
        /// <summary>
        /// A subclass that overrides Update and still wants Escape forwarded to UIManager must call
        /// the base method.
        /// </summary>
        public virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                UIManager.Singleton.OnEscPress();
            }
        }

        public virtual IResourceAdapter ResourceAdapter { get => null; }
        public virtual INetWorkAdapter NetWorkAdapter { get => null; }
        public virtual INativeAdapter NativeAdapter { get => null; }
        public virtual IWindowRootAdapter WindowRootAdapter { get => null; }
        public virtual IToastAdapter ToastAdapter { get => null; }
        public virtual IDialogBoxAdapter DialogAdapter { get => null; }
        public virtual INetLoaderAdapter NetLoaderAdapter { get => null; }
    }
}
