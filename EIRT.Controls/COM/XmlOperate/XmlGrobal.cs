/*
 * Reads Config/Settings.xml under the application directory once, on first access, and answers
 * lookups by section element and attribute name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace COM.XmlOperate
{
    /// <summary>Config/Settings.xml 中的设置</summary>
    public static class XmlGrobal
    {
        private static XElement settings;
        private static Dictionary<string, Dictionary<string, bool>> ordRansact;

        /// <summary>交易设置：分类 -> 名称 -> 开关（HangSettings 实时读取）</summary>
        public static Dictionary<string, Dictionary<string, bool>> OrdRansact
        {
            get
            {
                // Built once from the children of <OrdRansact>, so <Buy Confirm="true"/> becomes
                // OrdRansact["Buy"]["Confirm"] = true. Later edits to the file are not seen.
                return ordRansact ?? (ordRansact = Settings.Element("OrdRansact").Elements().ToDictionary(
                    e => e.Name.LocalName, e => e.Attributes().ToDictionary(a => a.Name.LocalName, a => (bool)a)));
            }
        }

        internal static XElement Settings
        {
            get { return settings ?? (settings = XElement.Load(ConfigFile("Settings.xml"))); }
        }

        internal static string ConfigFile(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "Config", name);
        }

        internal static string GetString(string section, string name)
        {
            // Returns null when the section or attribute is missing.
            return (string)Settings.Element(section)?.Attribute(name);
        }

        internal static bool GetBool(string section, string name)
        {
            // A missing value gives false. A present value must be an XML boolean such as true,
            // false, 1 or 0, or the conversion throws.
            return (bool?)Settings.Element(section)?.Attribute(name) ?? false;
        }
    }
}
