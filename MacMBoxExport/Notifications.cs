namespace MacMBoxExport
{
    /// <summary>
    /// Fill-in texts of the contact CSV (GetCSVString): Outlook's empty date and e-mail type, and
    /// the characters that make the Notes column need quoting.
    /// </summary>
    public static class Notifications
    {
        public static string DateTime_null = "0/0/00";
        public static string NoEmail_null = "SMTP";
        public static string comma_null = ",";
        public static string delemiter_null = "\"";
        public static string lineBreak_null = "\n";
    }
}
