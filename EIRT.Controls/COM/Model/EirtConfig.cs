using COM.XmlOperate;

namespace COM.Model
{
    /// <summary>客户端配置（Config/Settings.xml 的 EirtConfig 节）</summary>
    public static class EirtConfig
    {
        /// <summary>显示跟价</summary>
        public static bool ShowFollow { get; set; } = XmlGrobal.GetBool("EirtConfig", "ShowFollow");

        /// <summary>点击五档时弹出摘牌</summary>
        public static bool PickFlag { get; set; } = XmlGrobal.GetBool("EirtConfig", "PickFlag");

        /// <summary>消息框标题</summary>
        public static string MsgInfo { get; set; } = XmlGrobal.GetString("EirtConfig", "MsgInfo");

        /// <summary>未选择记录的提示</summary>
        public static string NotSelect { get; set; } = XmlGrobal.GetString("EirtConfig", "NotSelect");

        /// <summary>交易服务地址（后台数据文件）</summary>
        public static string T2Server { get; set; } = XmlGrobal.GetString("EirtConfig", "T2Server");
    }
}
