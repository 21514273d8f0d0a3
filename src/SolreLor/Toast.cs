/*
 * Shows short text messages through one lazily created object whose prefab path, parent and
 * rendering come from an adapter, which is DefaultToastAdapter unless SetAdapter is called first.
 * The static Show overloads build a ToastData, either from raw text or from a TEXT_TYPE key plus
 * format values. They pass it to Show(ToastData), which runs the base Show and then hands the data
 * to the adapter.
 */
namespace SolreLor
{
    public class Toast : WObject
    {
        private static Toast mInstance;

        private IToastAdapter mAdapter;

        protected IToastAdapter Adapter
        {
            get
            {
                if (mAdapter == null)
                {
                    mAdapter = new DefaultToastAdapter();
                }
                return mAdapter;
            }
        }

        public void SetAdapter(IToastAdapter adapter)
        {
            mAdapter = adapter;
        }

        public static Toast Singleton
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new Toast();
                }
                return mInstance;
            }
        }

        public void Create()
        {
            Create(mInstance, Adapter.GetPath(), Adapter.GetParent());
            mInstance.SetActive(false);
        }

        public override bool DontDestory => true;

        protected override void InitUI()
        {
            base.InitUI();
            Adapter.OnInitUI(transform);
        }

        public static void Show(string text)
        {
            ToastData data = new ToastData(text);
            Singleton.Show(data);
        }

        public static void Show(string text, object extraData)
        {
            ToastData data = new ToastData(text);
            // A null extraData leaves the field at its default of null.
            if (extraData != null)
            {
                data.m_extraData = extraData;
            }
            Singleton.Show(data);
        }

        public static void ShowWith(TEXT_TYPE key, params object[] values)
        {
            ToastData data = new ToastData();
            // The key is cast to int here and cast back to TEXT_TYPE inside InitWith to look up
            // the text.
            data.InitWith((int)key, values);
            Singleton.Show(data);
        }

        public static void ShowWithExtraData(TEXT_TYPE key, object extraData, params object[] values)
        {
            ToastData data = new ToastData();
            // Set before InitWith, which leaves m_extraData untouched.
            data.m_extraData = extraData;
            data.InitWith((int)key, values);
            Singleton.Show(data);
        }

        public void Show(ToastData message)
        {
            base.Show();
            Adapter.OnShow(message);
        }
    }
}
