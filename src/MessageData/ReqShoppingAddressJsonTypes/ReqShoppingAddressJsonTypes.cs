/*
 * Data lists MyShippingAddress entries. The region ids and IsPause are strings kept beside the
 * region names, so comparing ids means comparing text.
 */
using System.Collections.Generic;


namespace MessageData.ReqShoppingAddressJsonTypes
{
    public class MyShippingAddress
    {
        public string Id;
        public string YD_StudentId;
        public string Name;
        public string Mobile;
        public string ProvinceId;
        public string CityId;
        public string DistrictId;
        public string Province;
        public string City;
        public string District;
        public string Address;
        public string IsPause;
    }

    public class Data
    {
        public List<MyShippingAddress> MyShippingAddress;
    }
}
