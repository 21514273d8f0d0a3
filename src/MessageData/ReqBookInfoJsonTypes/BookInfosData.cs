/*
 * Holds three lists for one book: book info, read plans and audio. It also caches whole
 * BookInfosData objects by book id in BookInfoDic. Update copies the three list references from
 * another instance. AddBookInfos stores or replaces a cache entry, and GetBookInfo and
 * IsHaveBookInfoInBooks look one up. UpdateBookData finds a cached book and swaps one BookInfo,
 * matched by Id, inside that entry's MyKeChengBookInfo list. Clear empties the cache and leaves
 * this object's own three lists as they are.
 */
using System;
using System.Collections.Generic;
using SolreLor;

namespace MessageData.ReqBookInfoJsonTypes
{
    public class BookInfosData : GSingleData<BookInfosData>.UpdateSingle
    {
        public List<BookInfo> MyKeChengBookInfo;
        /// <summary>
        /// 课时对应的进度安排数据
        /// </summary>
        public List<BookReadJiHua> BookReadJiHua;
        /// <summary>
        /// 课时对应音频数据
        /// </summary>
        public List<BookYinPin> BookYinPin;

        /// <summary>
        /// Cache keyed by book id; each value is a BookInfosData that holds that book's lists.
        /// </summary>
        public Dictionary<string, BookInfosData> BookInfoDic = new Dictionary<string, BookInfosData>();

        /// <summary>
        /// Copies references, not list contents, so later changes to any of these lists show in
        /// both objects.
        /// </summary>
        public void Update(BookInfosData bookinfosData){
            this.MyKeChengBookInfo = bookinfosData.MyKeChengBookInfo;
            this.BookReadJiHua = bookinfosData.BookReadJiHua;
            this.BookYinPin = bookinfosData.BookYinPin;
        }

        /// <summary>
        /// Ignores a null bookinfos or a null or empty bookid. An existing key is overwritten, so
        /// the last call for a book wins. If the cache was set to null, it is recreated first.
        /// </summary>
        public void AddBookInfos(string bookid, BookInfosData bookinfos)
        {
            if (BookInfoDic == null)
            {
                BookInfoDic = new Dictionary<string, BookInfosData>();
                BookInfoDic.Clear();
            }
            if (bookinfos == null)
            {
                return;
            }
            if(string.IsNullOrEmpty(bookid)){
                return;
            }
            if (BookInfoDic.ContainsKey(bookid))
            {
                BookInfoDic[bookid] = bookinfos;
                return;
            }
            BookInfoDic.Add(bookid, bookinfos);
        }

        /// <summary>
        /// Returns null for an empty id, a null cache or an unknown book, so callers must check the
        /// result for null.
        /// </summary>
        public BookInfosData GetBookInfo(string bookid)
        {
            if(string.IsNullOrEmpty(bookid)){
                return null;
            }
            if (BookInfoDic == null)
            {
                return null;
            }
            if (BookInfoDic.ContainsKey(bookid))
            {
                return BookInfoDic[bookid];
            }
            return null;
        }

        public bool IsHaveBookInfoInBooks(string bookid)
        {
            if (string.IsNullOrEmpty(bookid))
            {
                return false;
            }
            if (BookInfoDic == null)
            {
                return false;
            }
            return BookInfoDic.ContainsKey(bookid);
        }

        /// <summary>
        /// Does nothing unless all three arguments are set and bookid is already cached. A book
        /// never added through AddBookInfos is not updated.
        /// </summary>
        public void UpdateBookData(string bookid, string booinfoid, BookInfo bookinfo)
        {
            if (string.IsNullOrEmpty(booinfoid))
            {
                return;
            }
            if (string.IsNullOrEmpty(bookid))
            {
                return;
            }
            if (bookinfo == null)
            {
                return;
            }
            if (BookInfoDic == null)
            {
                return;
            }
            if (BookInfoDic.ContainsKey(bookid))
            {
                UpdateBookInfoByID(booinfoid, BookInfoDic[bookid], bookinfo);
            }
        }

        /// <summary>
        /// Replaces, in place, every entry whose Id equals bookinfoid. If no entry matches, the
        /// list is left unchanged. Because this list belongs to the cached entry, the change is
        /// seen through GetBookInfo.
        /// </summary>
        public void UpdateBookInfoByID(string bookinfoid, BookInfosData bookInfosData, BookInfo bookInfo)
        {
            if (string.IsNullOrEmpty(bookinfoid))
            {
                return;
            }
            if (bookInfosData == null)
            {
                return;
            }
            if (bookInfo == null)
            {
                return;
            }
            if(bookInfosData.MyKeChengBookInfo == null){
                return;
            }
            for (int i = 0; i < bookInfosData.MyKeChengBookInfo.Count; i++)
            {
                if (bookInfosData.MyKeChengBookInfo[i].Id.Equals(bookinfoid))
                {
                    bookInfosData.MyKeChengBookInfo[i] = bookInfo;
                }
            }
        }

        /// <summary>
        /// Empties only the cache; MyKeChengBookInfo and the other lists on this object stay as
        /// they are.
        /// </summary>
        public void Clear()
        {
            if (BookInfoDic == null)
            {
                return;
            }
            BookInfoDic.Clear();
        }
    }
}
