/*
 * A plain holder of public fields with no behaviour, carrying the values for a share: book and
 * reading details, the link and text to share, the selected button index, flags for origin,
 * channel and image-only sharing, and an image path.
 */
using UnityEngine;
using UnityEngine.UI;
using SolreLor;
using Newtonsoft.Json;

namespace ReadBook
{
    public class ShareUrlContentParam
    {
        public string name;
        public string headingUrl;
        public string Grade;
        public string bookurl;

      public  string Readday;
        public string Numbook;
       public string Progess;
        public string ShareUrl;
        public string ShareContent;
        //分享吗传输的参数
        //true 从课程发过来的 false 读书界面发过来
        public bool ShareType;
        //选中的button
        public int IndexBtn;
        //true 是知行分享 false  app分享
        public bool ShareAdress;
       public string ShareAudioVideoUrl;

        public string StudyNum;
       

        public string Mianfeitype;
        //图书编号
        public string BOOKID;
        //直接分享图片
        public bool IsShareImage;
        public string IsShareImagePath;


    }
}
