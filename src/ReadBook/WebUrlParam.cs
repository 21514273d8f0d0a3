/*
 * Parameters for the web panels. WebDetailPanel reads the URL, name, type, video, price and ID
 * fields from it, and a successful payment passes only WebUrl and ISmall on to the common web
 * panel.
 */
using System;
using Beebyte.Obfuscator;

namespace ReadBook
{
    [SkipRename]
    public class WebUrlParam
    {
        public string WebUrl;
        public string ShowPrice;
        public string TruePrice;
        public string Id;
        public string GGId;
        public string CoureId;
        public string VideoUrl;
        public WEBTYPE WEBTYPE;
        public string ProdectID;
        public string CoureName;
        public Action OnCloseCallBack;
        public Action OnStartCallBack;
        public bool ISmall;
        /// <summary>
        /// The value "1" selects the whole-package payment path in WebDetailPanel.
        /// </summary>
        public string SalesWay;
    }
}
