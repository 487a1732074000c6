namespace braviRel
{
    /// <summary>
    /// Application-wide settings of the web application.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// The format in which dates are written as strings throughout the business layer.
        /// </summary>
        public static string strDateFormat = "MM/dd/yyyy";
    }
}
