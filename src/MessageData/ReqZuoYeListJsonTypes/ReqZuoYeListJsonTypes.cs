/*
 * HomeData holds one fetched ZuoYeList and a separate, growing mHomeWorkLists. AddHomeWorkList
 * appends each batch, so adding batches of 10 and then 10 gives 20 entries, with no duplicates
 * filtered. Update only swaps ZuoYeList. Clear only empties mHomeWorkLists, and GetHomeListCount
 * reports its size, or 0 when it is null.
 */
using System.Collections.Generic;
using SolreLor;

namespace MessageData.ReqZuoYeListJsonTypes
{
    public class CommentList
    {
        public string Content;
        public string AddTime;
    }

    public class HomeWorkList
    {
        public string StudentName;
        public string Icon;
        public string BookPlanName;
        public string BookName;
        public int Id;
        public string ZuoYeContent;
        public string NeiRong1;
        public string NeiRong2;
        public int Rating;
        public int ZanNum;
        public int CommentNum;
        public int VoiceLen;
        public string AddTime;
        public string Category;
        public string IsZan;
        public List<CommentList> CommentList;
    }

    public class HomeData : GSingleData<HomeData>.UpdateSingle
    {
        public List<HomeWorkList> ZuoYeList;

        /// <summary>
        /// Public and created empty. GetHomeLists returns this same list, so callers can change it
        /// through that result too.
        /// </summary>
        public List<HomeWorkList> mHomeWorkLists = new List<HomeWorkList>();

        public void Update(HomeData homeData){
            this.ZuoYeList = homeData.ZuoYeList;
        }

        /// <summary>
        /// If the list is null it is recreated first; a null batch is then ignored.
        /// </summary>
        public void AddHomeWorkList(List<HomeWorkList> homeWorkLists){
            if (mHomeWorkLists == null)
            {
                mHomeWorkLists = new List<HomeWorkList>();
            }
            if(homeWorkLists == null){
                return;
            }
            mHomeWorkLists.AddRange(homeWorkLists);
        }

        public List<HomeWorkList> GetHomeLists(){
            if(mHomeWorkLists == null){
                return null;
            }
            return mHomeWorkLists;
        }

        public int GetHomeListCount(){
            if (mHomeWorkLists == null)
            {
                return 0;
            }
            return mHomeWorkLists.Count;
        }


        /// <summary>
        /// Leaves ZuoYeList unchanged.
        /// </summary>
        public void Clear(){
            if (mHomeWorkLists == null)
            {
                return;
            }
            mHomeWorkLists.Clear();
        }
    }
}
