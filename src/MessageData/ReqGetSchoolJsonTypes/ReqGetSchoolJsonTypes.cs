/*
 * Data lists SchoolList entries. The id field is typed object, so it can hold a value of any type,
 * while the province, city and district ids are ints.
 */
using System.Collections.Generic;


namespace MessageData.ReqGetSchoolJsonTypes
{
    public class SchoolList
    {
        public object id;
        public int SchoolTypeId;
        public string SchoolType;
        public string SchoolName;
        public string ShortName;
        public string Province;
        public string City;
        public string District;
        public int ProvinceId;
        public int CityId;
        public int DistrictId;
    }

    public class Data
    {
        public List<SchoolList> SchoolList;
    }
}
