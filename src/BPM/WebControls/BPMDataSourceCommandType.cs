namespace BPM.WebControls
{
    /// <summary>
    /// Report is explicitly 0. Query takes the next value, 1.
    /// </summary>
    public enum BPMDataSourceCommandType
    {
        /// <summary>
        /// 报表
        /// </summary>
        Report = 0,
        /// <summary>
        /// 查询
        /// </summary>
        Query
    }
}
