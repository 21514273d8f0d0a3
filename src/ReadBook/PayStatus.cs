namespace ReadBook
{
    /// <summary>
    /// Outcome of a payment as the pay pages report it.
    /// </summary>
    public enum PayStatus
    {
        Success,
        Fail,
        Failed,
        Cancel,
        NoCancel,
        OrderError,
        SucceededRequest,
    }
}
