using SolreLor;
using UnityEngine;
using UnityEngine.UI;
using Client;

namespace ReadBook
{
    /// <summary>
    /// 空白临时窗口
    /// </summary>
    public class LoadingTempWindow : WWindow
    {

    }

}
