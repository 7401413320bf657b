/*
 * Keeps one shared quote subscription for the trade pages. It is a single shared instance that
 * follows one security code at a time through H5Quote, caches the latest snapshot and raises
 * ReciveCurStock. Subscribe drops the previous code and records the caller's
 * SynchronizationContext and thread id. OnData uses these to move pushes from other threads back
 * to that thread, then drops data for a stale code and marks the first snapshot. GetLastPx reads
 * only the cached snapshot.
 */
using System;
using System.Threading;
using Hundsun.Framework.H5Common;

namespace EIRT.Controls.BizHelper
{
    /// <summary>
    /// 交易页面共用的一路行情订阅
    /// </summary>
    public class HQForTradeHelper
    {
        public delegate void OnRecivedHq(SpotData stock, bool isFirst);

        private static readonly HQForTradeHelper instance = new HQForTradeHelper();
        /// <summary>
        /// Created once in the constructor, so every Subscribe and Unsubscribe call passes the same
        /// delegate instance.
        /// </summary>
        private readonly Action<SpotData> handler;
        private string code;
        private SpotData last;
        /// <summary>
        /// Set to true by Subscribe and cleared by the first OnData that passes the code filter, so
        /// only that push is reported as first.
        /// </summary>
        private bool isFirst;
        /// <summary>
        /// Captured in Subscribe. OnData posts through this context whenever it runs on a thread
        /// other than threadId.
        /// </summary>
        private SynchronizationContext context;
        private int threadId;

        private HQForTradeHelper()
        {
            this.handler = this.OnData;
        }

        public static HQForTradeHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// 收到当前证券的行情（首个快照 isFirst = true；取消订阅时为 (null, true)）
        /// </summary>
        public event OnRecivedHq ReciveCurStock;

        /// <summary>
        /// 最新价（无成交取昨收；未订阅为 0）
        /// </summary>
        public decimal GetLastPx()
        {
            SpotData data = this.last;
            if (data == null)
            {
                return 0;
            }

            // A last price of 0 means no trade yet. For example, last 0 with preClose 12.50
            // returns 12.50.
            return data.last == 0 ? data.preClose : data.last;
        }

        /// <summary>
        /// 订阅代码并停止上一个；代码为空则只取消订阅。
        /// isFirst = false 且代码未变时不重订，只把当前快照按非首次推送一次（刷新）。
        /// </summary>
        public void Subscribe(string code, bool isFirst = true)
        {
            // Refresh path: the code is unchanged and this is not a first call, so the existing
            // subscription is kept and a fresh snapshot is cached and raised as a non-first
            // update.
            if (!isFirst && !string.IsNullOrEmpty(code) && code == this.code)
            {
                SpotData data = H5Quote.GetSnapshot(code);
                this.last = data;
                this.ReciveCurStock?.Invoke(data, false);
                return;
            }

            // The old code must be unsubscribed before this.code is overwritten, because
            // Unsubscribe needs that old code.
            if (!string.IsNullOrEmpty(this.code))
            {
                H5Quote.Unsubscribe(this.code, this.handler);
            }

            this.code = code;
            // Cleared so that GetLastPx returns 0 until a snapshot for the new code arrives.
            this.last = null;
            if (string.IsNullOrEmpty(code))
            {
                // An empty code only clears: listeners receive (null, true) and no new
                // subscription is made.
                this.ReciveCurStock?.Invoke(null, true);
                return;
            }

            // The first-flag, context and thread id are set before H5Quote.Subscribe, so any push
            // reaching OnData sees the state for this code.
            this.isFirst = true;
            this.context = SynchronizationContext.Current;
            this.threadId = Environment.CurrentManagedThreadId;
            H5Quote.Subscribe(code, this.handler);
        }

        /// <summary>
        /// 其它线程（如后台提交委托）推来的行情转到订阅时的线程（界面线程）
        /// </summary>
        private void OnData(SpotData data)
        {
            // With no context captured at subscribe time, data is handled on whatever thread
            // delivers it.
            if (this.context != null && Environment.CurrentManagedThreadId != this.threadId)
            {
                // The same call is queued asynchronously, so the event fires later on the
                // subscribing thread rather than during the push.
                this.context.Post(state => this.OnData(data), null);
                return;
            }

            // 换代码前排队的旧代码行情不再送出
            if (data.code != this.code)
            {
                return;
            }

            // The flag is read and cleared before the event is raised, so any later push for this
            // code is reported as non-first.
            bool first = this.isFirst;
            this.isFirst = false;
            this.last = data;
            this.ReciveCurStock?.Invoke(data, first);
        }
    }
}
