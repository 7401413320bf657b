// Stand-in for the vendor's HSUCF.Communication (Hundsun T2 bus): hands each request to the in-process TradeServer back-end.
using System.Collections.Generic;
using System.Data;
using System.IO;
using TradeServer;

namespace HSUCF.Communication
{
    /// <summary>T2 应答：ErrorNo 0 = 成功。</summary>
    public interface IT2ESBMessage
    {
        int ErrorNo { get; }
        string ErrorInfo { get; }
        DataTable Data { get; }
    }

    public delegate void OnReceivedDataTableDelegate(IT2ESBMessage esbmsg, DataTable dataTable);

    public static class T2Connection
    {
        public static bool IsConnected => Backend.IsLoaded;

        /// <summary>连接：address = 后台数据文件路径（相对路径按程序目录解析），重新载入后台状态。</summary>
        public static void Open(string address)
        {
            Backend.Load(Path.Combine(System.AppContext.BaseDirectory, address));
        }

        /// <summary>同步发送；未连接时返回 null。</summary>
        public static IT2ESBMessage Send(int funcNo, IDictionary<string, object> fields)
        {
            if (!IsConnected)
            {
                return null;
            }
            Answer answer = Backend.Call(funcNo, fields);
            return new Message { ErrorNo = answer.ErrorNo, ErrorInfo = answer.ErrorInfo, Data = answer.Data };
        }

        private sealed class Message : IT2ESBMessage
        {
            public int ErrorNo { get; set; }
            public string ErrorInfo { get; set; }
            public DataTable Data { get; set; }
        }
    }
}
