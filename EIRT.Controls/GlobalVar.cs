/*
 * String constants naming the keys used for text and setting lookups on the hang pages. Each value
 * equals its field name, so a key can be found by searching for either. Hang is the same section
 * name that HangSettings reads.
 */
namespace EIRT.Controls
{
    /// <summary>文字与设置的键名</summary>
    public static class GlobalVar
    {
        public const string Hang = "Hang";
        public const string Code = "Code";
        public const string Name = "Name";
        public const string Account = "Account";
        public const string Price = "Price";
        public const string CanUseBalance = "CanUseBalance";
        public const string Amount = "Amount";
        public const string CanEntrustAmount = "CanEntrustAmount";
        public const string BtnAmountAll = "BtnAmountAll";
        public const string BtnAmount2 = "BtnAmount2";
        public const string BtnAmount3 = "BtnAmount3";
        public const string BtnAmount4 = "BtnAmount4";
        public const string BtnSubmit = "BtnSubmit";
        public const string NoName = "NoName";
    }
}
