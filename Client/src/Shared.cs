namespace Client
{
    public static class Shared
    {
        /// <summary>
        /// Address and subject used for crash report mail.
        /// </summary>
        public static string ErrorReportEmail = "feedback@mail.example";
        public static string ErrorReportEmailSubject = "Papercut for Windows Phone feeback";

        /// <summary>
        /// Marketplace product id opened by AboutViewModel's Buy command and the buy reminder.
        /// </summary>
        public static string PaidVersionId = "00000000-0000-0000-0000-000000000000";
    }
}
