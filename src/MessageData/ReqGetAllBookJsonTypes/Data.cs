/*
 * Keeps the BookInfo list and a cart, BuyBookList, of OptionalBookInfo keyed by Id. Adding a book
 * marks it selected with BuyNum 1. Removing or clearing only marks books unselected with BuyNum 0,
 * and they stay in the dictionary. GetCountCarBook, GetBuyBookInfos and GetBuyBookInfosByID read
 * only selected entries, so selection, not membership, decides what they return.
 */
using System.Collections.Generic;
using SolreLor;


namespace MessageData.ReqGetAllBookJsonTypes
{
    public class Data
    {
        public List<OptionalBookInfo> BookInfo;

        /// <summary>
        /// A private cart whose entries stay after removal, so its size can exceed the selected
        /// count.
        /// </summary>
        private Dictionary<string, OptionalBookInfo> BuyBookList = new Dictionary<string, OptionalBookInfo>();

        /// <summary>
        /// Sets BuyNum to 1 and IsSelete to true on the passed object itself. It then stores the
        /// object under its Id, replacing any earlier object with that Id.
        /// </summary>
        public void AddBuyBook(OptionalBookInfo bookInfo){
            if(bookInfo == null){
                return;
            }
            if(BuyBookList == null){
                BuyBookList = new Dictionary<string, OptionalBookInfo>();
                BuyBookList.Clear();
            }
            bookInfo.BuyNum = 1;
            bookInfo.IsSelete = true;
            if (BuyBookList.ContainsKey(bookInfo.Id))
            {
                BuyBookList[bookInfo.Id] = bookInfo;
                return;
            }
            BuyBookList.Add(bookInfo.Id, bookInfo);
        }

        /// <summary>
        /// Acts only if ContainsValue finds the object, using the default equality of
        /// OptionalBookInfo and scanning every entry. The entry stays in the cart, marked
        /// unselected with BuyNum 0.
        /// </summary>
        public void RemoveBuyBook(OptionalBookInfo bookInfo){
            if (bookInfo == null)
            {
                return;
            }
            if (BuyBookList == null)
            {
                return;
            }
            if(BuyBookList.ContainsValue(bookInfo)){
                bookInfo.BuyNum = 0;
                bookInfo.IsSelete = false;
                BuyBookList[bookInfo.Id] = bookInfo;
            }
        }

        public void ClearCarBook(){
            if (BuyBookList == null)
            {
                return;
            }
            foreach (KeyValuePair<string, OptionalBookInfo> temp in BuyBookList)
            {
                temp.Value.IsSelete = false;
                temp.Value.BuyNum = 0;
            }
        }

        /// <summary>
        /// Reselects every entry, including those unselected by RemoveBuyBook, and resets each
        /// BuyNum to 1.
        /// </summary>
        public void AllSelectCarBook(){
            if (BuyBookList == null)
            {
                return;
            }
            foreach (KeyValuePair<string, OptionalBookInfo> temp in BuyBookList)
            {
                temp.Value.IsSelete = true;
                temp.Value.BuyNum = 1;
            }
        }

        /// <summary>
        /// Counts selected entries only, and returns zero for a null cart.
        /// </summary>
        public int GetCountCarBook(){
            if (BuyBookList == null)
            {
                return 0;
            }
            int temp = 0;
            foreach (KeyValuePair<string, OptionalBookInfo> item in BuyBookList)
            {
                if(item.Value.IsSelete){
                    temp++;
                }
            }
            return temp;
        }

        /// <summary>
        /// Returns a new list on each call, empty when nothing is selected. The books in it are the
        /// cart's own objects, not copies.
        /// </summary>
        public List<OptionalBookInfo> GetBuyBookInfos(){
            List<OptionalBookInfo> bookInfos = new List<OptionalBookInfo>();
            if (BuyBookList == null)
            {
                return bookInfos;
            }
            foreach (KeyValuePair<string, OptionalBookInfo> item in BuyBookList)
            {
                if(item.Value.IsSelete){
                    bookInfos.Add(item.Value);
                }
            }
            return bookInfos;
        }

        /// <summary>
        /// Joins the Ids of selected entries with commas, in the dictionary's enumeration order.
        /// For example, selected books 12 and 40 give "12,40". If nothing is selected, the result
        /// is an empty string.
        /// </summary>
        public string GetBuyBookInfosByID()
        {
            List<OptionalBookInfo> bookInfos = new List<OptionalBookInfo>();
            if (BuyBookList == null)
            {
                return "";
            }
            string ids = "";
            foreach (KeyValuePair<string, OptionalBookInfo> item in BuyBookList)
            {
                if (item.Value.IsSelete)
                {
                    if (string.IsNullOrEmpty(ids))
                    {
                        ids = item.Value.Id;
                    }
                    else{
                        ids = ids + "," + item.Value.Id;
                    }
                }
            }
            return ids;
        }
    }
}
