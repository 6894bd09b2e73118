namespace DaltaLio.Helpers.Enums
{
    /// <summary>
    /// The actions a details page runs on its document.
    /// </summary>
    public enum DetailActionEnum
    {
        SUBMIT,
        DELETE,
        CANCEL,
        APPROVE,
        REJECT,
        CHECK_STATUS
    }
}
