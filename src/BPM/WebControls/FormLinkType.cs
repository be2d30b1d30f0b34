using System.ComponentModel.Design;

namespace BPM.WebControls
{
    /// <summary>
    /// 表单连接类型
    /// </summary>
    public enum FormLinkType
    {
        /// <summary>
        /// 张贴
        /// </summary>
        Post = 0,
        /// <summary>
        /// 处理
        /// </summary>
        Process,
        /// <summary>
        /// 阅读
        /// </summary>
        Read,
        /// <summary>
        /// 快照
        /// </summary>
        Snapshot,
        /// <summary>
        /// 草稿
        /// </summary>
        Draft,
        /// <summary>
        /// 分享
        /// </summary>
        Share
    }
}
