namespace ReadBook
{
    /// <summary>
    /// Position of an advertised course on the main page: RECOMMEND is the trial course row.
    /// </summary>
    public enum TagEnum
    {
        RECOMMEND = 2,
    }
}
