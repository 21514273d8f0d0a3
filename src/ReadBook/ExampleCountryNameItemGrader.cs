namespace ReadBook
{
    /// <summary>
    /// What the picker wheels list: grades (CountryNames), and months and days of a birthday.
    /// The windows fill it before they show a wheel.
    /// </summary>
    public static class ExampleCountryNameItemGrader
    {
        public static string[] CountryNames;
        public static string[] GetMonth;
        public static string[] GetDay;
    }
}
