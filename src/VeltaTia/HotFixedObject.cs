namespace VeltaTia
{
    /// <summary>
    /// The objects a host hands to its script's Instantiate, in order.
    /// </summary>
    public class HotFixedObject
    {
        public class Data
        {
            public UnityEngine.Object o;
        }

        public Data[] datas;
    }
}
