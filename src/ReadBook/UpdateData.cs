namespace ReadBook
{
    /// <summary>
    /// A newer app version on offer: where to get it.
    /// </summary>
    public class UpdateData
    {
        public string setupUrl;
    }
}
