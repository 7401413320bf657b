/*
 * Keeps one observable pre-order list per kind, read from PreEntrust<kind>.xml in Folder on first
 * request and then cached. Every add, remove or item notification rewrites that whole file,
 * through a shared handler attached to each item while it is in the list. Reset switches the
 * folder and empties the cache, so later requests read from the new place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using COM.Model.TradeModel;
using HSUCF.WPF.Core;

namespace COM.XmlOperate
{
    /// <summary>本地预埋委托列表（每种一个 XML 文件，列表变化即保存）</summary>
    public static class SpotSaleXmlHelper
    {
        /// <summary>
        /// Maps kind to its live collection; guarded by lock in Reset and GetPreLst.
        /// </summary>
        private static readonly Dictionary<string, ObservableCollection<HangPreBuyModel>> lists = new Dictionary<string, ObservableCollection<HangPreBuyModel>>();

        /// <summary>文件所在目录</summary>
        internal static string Folder = AppContext.BaseDirectory;

        /// <summary>换目录并丢弃已读入的列表</summary>
        internal static void Reset(string folder)
        {
            lock (lists)
            {
                Folder = folder;
                // Collections handed out before Reset keep their handlers, which still save to the
                // old file path.
                lists.Clear();
            }
        }

        /// <summary>预埋列表，kind 为 "Buy" 或 "Sell"；每次返回同一集合</summary>
        public static ObservableCollection<HangPreBuyModel> GetPreLst(string kind)
        {
            lock (lists)
            {
                ObservableCollection<HangPreBuyModel> lst;
                if (lists.TryGetValue(kind, out lst))
                {
                    return lst;
                }

                string file = Path.Combine(Folder, "PreEntrust" + kind + ".xml");
                // A missing file yields an empty list, and the file appears on the first save.
                // Missing string attributes load as null, but the numeric and bool attributes must
                // be present and valid, or the explicit XAttribute conversions throw.
                lst = new ObservableCollection<HangPreBuyModel>(!File.Exists(file) ? new HangPreBuyModel[0] :
                    XElement.Load(file).Elements("Item").Select(e => new HangPreBuyModel
                    {
                        StockCode = (string)e.Attribute("StockCode"),
                        StockName = (string)e.Attribute("StockName"),
                        TradeAccount = (string)e.Attribute("TradeAccount"),
                        OrderAmount = (int)e.Attribute("OrderAmount"),
                        OrderPrice = (decimal)e.Attribute("OrderPrice"),
                        IsNoName = (bool)e.Attribute("IsNoName"),
                        PreEntrustFlag = (bool)e.Attribute("PreEntrustFlag")
                    }));
                // One shared delegate, so it can be unsubscribed when an item leaves. file is
                // captured here, which ties the collection to this path.
                PropertyChangedEventHandler changed = (s, e) => Save(lst, file);
                foreach (HangPreBuyModel m in lst)
                {
                    m.PropertyChanged += changed;
                }

                lst.CollectionChanged += (s, e) =>
                {
                    // The ?? fallbacks cover notifications that carry no new or old items.
                    foreach (HangPreBuyModel m in e.NewItems ?? new HangPreBuyModel[0])
                    {
                        m.PropertyChanged += changed;
                    }

                    foreach (HangPreBuyModel m in e.OldItems ?? new HangPreBuyModel[0])
                    {
                        m.PropertyChanged -= changed;
                    }

                    Save(lst, file);
                };
                // Cached so every caller shares, edits and saves the same collection.
                return lists[kind] = lst;
            }
        }

        private static void Save(ObservableCollection<HangPreBuyModel> lst, string file)
        {
            try
            {
                // Locking the collection stops two saves of it from writing the file at the same
                // time. Null strings are stored as empty, so they load back as "" rather than
                // null.
                lock (lst)
                {
                    new XElement("PreEntrust", lst.ToList().Select(m => new XElement("Item",
                        new XAttribute("StockCode", m.StockCode ?? string.Empty),
                        new XAttribute("StockName", m.StockName ?? string.Empty),
                        new XAttribute("TradeAccount", m.TradeAccount ?? string.Empty),
                        new XAttribute("OrderAmount", m.OrderAmount),
                        new XAttribute("OrderPrice", m.OrderPrice),
                        new XAttribute("IsNoName", m.IsNoName),
                        new XAttribute("PreEntrustFlag", m.PreEntrustFlag)))).Save(file);
                }
            }
            catch (Exception ex)
            {
                UcfContext.LogException(ex, null);
            }
        }
    }
}
