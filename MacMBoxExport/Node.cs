using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>
    /// One entry of the folder tree shown in Tab2OutlineView. State is the check box: 1 off,
    /// 2 on, 3 mixed. leaf is the same list as NodeList.
    /// </summary>
    public class Node : NSObject
    {
        public string Name;
        public string FullName;
        public string root;
        public long Fid;
        public int State;
        public int fileCount;
        public int ArchFol;
        public string UpdatedStr;
        public string AdminEmail;
        public string UserEmail;
        public int BatchModeUser;
        public string FItemID;
        public string FolderIDAd;
        public Node Parent;
        public List<Node> NodeList = new List<Node>();
        public List<Node> leaf => NodeList;
        public bool HasChildren => NodeList.Count > 0;

        public Node(string name, string fullName, string root, long fid, long parentFid, int state, int level, int fileCount,
            int archFol, string updatedStr, string adminEmail, string userEmail, int batchModeUser, string fItemID, string folderIDAd)
        {
            Name = name;
            FullName = fullName;
            this.root = root;
            Fid = fid;
            State = state;
            this.fileCount = fileCount;
            ArchFol = archFol;
            UpdatedStr = updatedStr;
            AdminEmail = adminEmail;
            UserEmail = userEmail;
            BatchModeUser = batchModeUser;
            FItemID = fItemID;
            FolderIDAd = folderIDAd;
        }
    }
}
