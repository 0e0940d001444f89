namespace MacMBoxExport
{
    /// <summary>
    /// Error descriptions that GoogleDriveAPIV3Dll writes before the exception text.
    /// </summary>
    public static class ErrDesc
    {
        public static string GDGoogleConnect_F = "Google Drive: connection failed. ";
        public static string GDaddDreiveService_F = "Google Drive: creating the drive service failed. ";
        public static string GDupload_F = "Google Drive: upload failed. ";
        public static string GDfilePath = "Google Drive: reading the file path failed. ";
        public static string GDFolder = "Google Drive: creating the folder failed, ";
        public static string GDFolderstr = "Google Drive: finding the folder failed. ";
        public static string GDupload_request = "Google Drive: upload request failed. ";
        public static string GDupload_body = "Google Drive: upload body failed. ";
        public static string uIsnull = "Google Drive: no upload object. ";
    }
}
