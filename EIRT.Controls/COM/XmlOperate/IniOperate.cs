/*
 * Serves UI text from Config/Texts.ini, parsed once on first use into sections named
 * "<biz>.<part>". Each section is an ordered list of key/value pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace COM.XmlOperate
{
    public enum enumBizType
    {
        Hang,
        SpotSale,
        XHTY,
        EntrustAll,
        Hszr,
        Other
    }

    /// <summary>界面文字（Config/Texts.ini，节名 [业务.部分]）</summary>
    public static class IniOperate
    {
        private static Dictionary<string, List<Tuple<string, string>>> sections;

        /// <summary>某业务某部分的全部文字；没有该节时为 null</summary>
        public static List<Tuple<string, string>> GetPagePartList(enumBizType biz, string part)
        {
            List<Tuple<string, string>> list;
            // The enum's name forms the key, so enumBizType.Hang with part "Main" looks up
            // [Hang.Main].
            return Sections.TryGetValue(biz + "." + part, out list) ? list : null;
        }

        /// <summary>取文字；没有时为空串</summary>
        public static string GetContentStr(this List<Tuple<string, string>> list, string key)
        {
            // A null list and a missing key both give an empty string; when a key repeats, the
            // first one wins.
            Tuple<string, string> item = list?.Find(t => t.Item1 == key);
            return item == null ? string.Empty : item.Item2;
        }

        public static string GetDisplaySetting(string page, string key, enumBizType biz)
        {
            // page is the part half of the section name.
            return GetContentStr(GetPagePartList(biz, page), key);
        }

        private static Dictionary<string, List<Tuple<string, string>>> Sections
        {
            get
            {
                if (sections != null)
                {
                    return sections;
                }

                Dictionary<string, List<Tuple<string, string>>> dic = new Dictionary<string, List<Tuple<string, string>>>();
                List<Tuple<string, string>> cur = null;
                foreach (string raw in File.ReadAllLines(XmlGrobal.ConfigFile("Texts.ini")))
                {
                    string line = raw.Trim();
                    int eq = line.IndexOf('=');
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // A repeated section header starts a new list that replaces the earlier
                        // section entirely.
                        dic[line.Substring(1, line.Length - 2)] = cur = new List<Tuple<string, string>>();
                    }
                    else if (cur != null && eq > 0 && !line.StartsWith(";"))
                    {
                        // Lines before the first header, lines without a key before '=' and lines
                        // starting with ';' are skipped. The split is at the first '=', so "A =
                        // b=c" stores key A with value "b=c".
                        cur.Add(Tuple.Create(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
                    }
                }

                return sections = dic;
            }
        }
    }
}
