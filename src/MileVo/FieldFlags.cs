namespace MileVo
{
    /// <summary>
    /// Access flags for a single field. No value is given, so these numbers are 0 to 3 in the order
    /// written, and default(FieldFlags) is ReadWrite. Reordering the members changes the stored
    /// numbers.
    /// </summary>
    public enum FieldFlags
    {
        /// <summary>
        /// A write can still fail on a length error.
        /// </summary>
        ReadWrite, /* device OK bar length errors */
        /// <summary>
        /// A write is dropped without any error, so the caller gets no sign that it failed.
        /// </summary>
        ReadOnly,  /* writes have no effect, error is not generated but ignored */
        BadFieldId, /* writing this generates an error */
        /// <summary>
        /// Acts like BadFieldId, but signals that access was refused rather than that the field is
        /// missing.
        /// </summary>
        Denied  /* equivalent to BadFieldId but used where there's possible security reasons */
    }
}
