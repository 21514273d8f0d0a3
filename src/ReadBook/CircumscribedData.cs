/*
 * Plain holder that pairs a Name string with an Index kept as text.
 */
namespace ReadBook
{
    public class CircumscribedData
    {
        public string Name;
        public string Index;
    }
}
