namespace MacMBoxExport
{
    /// <summary>
    /// Return codes of CreateEWSFolder and CreatePstStore; the window retries a folder after a token
    /// refresh on 2 and stops the PST job on 1.
    /// </summary>
    public static class RetValue
    {
        public static int ADD_NEW_FOLDER_SUCCESS = 0;
        public static int ADD_NEW_FOLDER_EXISTS = 1;
        public static int ADD_NEW_FOLDER_FAIL = 2;
        public static int MSGTOPST_SUCCESS = 0;
        public static int MSGTOPST_FAIL = 1;
    }
}
