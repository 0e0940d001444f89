namespace MacMBoxExport
{
    /// <summary>
    /// Argument of the UpdateLog worker: index is the folder whose summary is written.
    /// </summary>
    public class ThreadParam
    {
        public int index;

        public ThreadParam(string name, int index, int count)
        {
            this.index = index;
        }
    }
}
