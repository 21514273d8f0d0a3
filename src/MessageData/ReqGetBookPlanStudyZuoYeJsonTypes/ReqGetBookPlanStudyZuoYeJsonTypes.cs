/*
 * Data holds a BookPlanStudyZuoYe list and a MyBookPlanStudyZuoYe list. Unlike in
 * BookPlanStudyRenWu, Id and WorkType are ints here, while ZuoYeEndTime stays a string.
 * MyBookPlanStudyZuoYe keeps its counts and ratings as ints.
 */
using System.Collections.Generic;


namespace MessageData.ReqGetBookPlanStudyZuoYeJsonTypes
{
    public class BookPlanStudyZuoYe
    {
        public int Id;
        public string BiaoTi;
        public string ZuoYeShuoMing;
        public int WorkType;
        public string ZuoYeEndTime;
    }

    public class MyBookPlanStudyZuoYe
    {
        public int Id;
        public string ZuoYeContent;
        public int Category;
        public string NeiRong1;
        public string NeiRong2;
        public int type;
        public int Rating;
        public int VoiceLen;
        public int TeacherComm;
    }

    public class Data
    {
        public List<BookPlanStudyZuoYe> BookPlanStudyZuoYe;
        public List<MyBookPlanStudyZuoYe> MyBookPlanStudyZuoYe;
    }
}
