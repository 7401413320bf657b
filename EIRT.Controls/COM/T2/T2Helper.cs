/*
 * Sends queries over T2Connection and runs the callback on the calling thread before returning.
 * Separately, it keeps the last table stored for each function number so later reads, such as
 * exports, can use it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using HSUCF.Communication;
using HSUCF.WPF.Core;

namespace COM.T2
{
    /// <summary>T2 应答的缓存与发送</summary>
    public static class T2Helper
    {
        /// <summary>
        /// Holds one table per function number; a later ChangeCMDDateTable replaces the earlier
        /// one.
        /// </summary>
        private static readonly Dictionary<int, DataTable> tables = new Dictionary<int, DataTable>();

        /// <summary>保存功能号最近一次的应答</summary>
        public static void ChangeCMDDateTable(int funcNo, DataTable table)
        {
            lock (tables)
            {
                tables[funcNo] = table;
            }
        }

        public static DataTable GetCMDDateTable(int funcNo)
        {
            lock (tables)
            {
                DataTable table;
                // Returns null when nothing was stored for funcNo.
                return tables.TryGetValue(funcNo, out table) ? table : null;
            }
        }

        /// <summary>发送查询并同步回调；无法发送时返回 false</summary>
        internal static bool Query(int funcNo, Dictionary<string, object> fields, OnReceivedDataTableDelegate callback)
        {
            IT2ESBMessage msg = T2Connection.Send(funcNo, fields);
            // Nothing was sent, so the callback is not called.
            if (msg == null)
            {
                return false;
            }

            try
            {
                // The callback gets the table only when ErrorNo is 0 and null otherwise, so
                // callbacks must treat a null table as failure.
                callback?.Invoke(msg, msg.ErrorNo == 0 ? msg.Data : null);
            }
            catch (Exception ex)
            {
                // Callback errors are logged and Query still returns true, because the result
                // means sent, not succeeded.
                UcfContext.LogException(ex, null);
            }

            return true;
        }
    }

    public static class T2Data
    {
        /// <summary>分页查询每页条数</summary>
        public const int OnceQueryAmount = 20;
    }
}
