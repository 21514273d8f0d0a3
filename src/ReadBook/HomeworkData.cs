/*
 * Plain row model for the homework list; HOMETYPE picks the cell prefab and item script that
 * render it.
 */
using UnityEngine;


namespace  ReadBook
{

    public class HomeworkData
    {
       
        public string Id;
        public string Content;
        public string ImgContent1;
        public string ImgContent2;
        public HOMETYPE HOMETYPE;
        public int VedioTime = 0;
    }
}
