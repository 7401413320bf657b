/*
 * Small contracts that pages implement so shared code can refresh them, handle a grid
 * double-click, export their data to a file and name what an export is for.
 */
namespace COM.Interface
{
    /// <summary>页面刷新显示设置</summary>
    public interface IUpdataUC
    {
        void Update();
    }

    /// <summary>表格双击</summary>
    public interface IDoubleClick
    {
        void MouseDoubleClick(object obj);
    }

    /// <summary>导出到文件</summary>
    public interface IExport2File
    {
        bool CanExport();

        bool Export2Excel(string file, out string result);
    }

    /// <summary>导出文件的用途名称</summary>
    public interface IExport2FileWithName
    {
        string GetUseFor();
    }
}
