namespace MacMBoxExport
{
    /// <summary>
    /// Status codes of DropBoxImplDll: DropBBoxStaus for sign-in and upload results, WolIDSearch.Cal_No
    /// for the last upload pass (ConstantsDll.iLastUpload 1), which sends every file.
    /// </summary>
    public static class OStatus
    {
        public enum DropBBoxStaus
        {
            Auth_SucessHere = 0,
            Auth_iFileError = 1
        }

        public enum WolIDSearch
        {
            Cal_No = 1
        }
    }
}
