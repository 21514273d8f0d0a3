namespace LocalDataAccess
{
    /// <summary>
    /// Which share a share page was opened for (ShareUrlContentParam.IndexBtn); a learning share
    /// counts as the daily share task.
    /// </summary>
    public enum BOOK_SHARE
    {
        LEARNING_SHARE = 1,
    }
}
