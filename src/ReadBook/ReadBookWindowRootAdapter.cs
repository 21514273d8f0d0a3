/*
 * Window root adapter that finds the "mCanvas/mWindowTopest" RectTransform, runs the default init,
 * and returns that transform as the topmost window parent, which the toast adapter also reads.
 */
using SolreLor;
using UnityEngine;

namespace ReadBook
{
    // myprefab->commonprefab->canvas
    public class ReadBookWindowRootAdapter : DefaultWindowRootAdapter
    {
        public RectTransform mWindowTopest { get; private set; }

        public override void InitWindowRoot()
        {
            // GameObject.Find only sees active objects, so this path must exist and be active or
            // GetComponent throws.
            mWindowTopest = GameObject.Find("mCanvas/mWindowTopest").GetComponent<RectTransform>();
            base.InitWindowRoot();
        }

        public override Transform GetWindowTopest()
        {
            return mWindowTopest;
        }
    }
}
