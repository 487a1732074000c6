namespace innBoardControl
{
    /// <summary>
    /// The status flag of the setup screens' items, as it is stored and filtered on.
    /// </summary>
    public static class StatusFlag
    {
        /// <summary>
        /// Returns the stored form of a status: 1 active, 0 inactive, and -1 (no filter) as it is.
        /// Applying it twice gives the same value, so a loaded item saves back unchanged.
        /// </summary>
        public static int Value(int flag)
        {
            return flag > 0 ? 1 : flag;
        }
    }
}
