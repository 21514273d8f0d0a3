/*
 * Data wraps a list of BookPlanStudyRenWu entries whose fields, WorkType and ZuoYeEndTime
 * included, are all strings.
 */
using System.Collections.Generic;


namespace MessageData.ReqGetBookPlanStudyRenWuJsonTypes
{
    public class BookPlanStudyRenWu
    {
        public string Id;
        public string BiaoTi;
        public string ZuoYeShuoMing;
        public string WorkType;
        public string ZuoYeEndTime;
    }

    public class Data
    {
        public List<BookPlanStudyRenWu> BookPlanStudyRenWu;
    }
}
