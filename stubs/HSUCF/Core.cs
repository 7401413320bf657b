// Stand-in for the vendor's HSUCF framework (Hundsun), HSUCF.WPF.Core: view-model base, commands and the log. No WPF types here.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Input;

namespace HSUCF.WPF.Core
{
    /// <summary>视图模型基类：属性变更通知。</summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>无参命令。</summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute();
        }
    }

    /// <summary>带参命令。</summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute(parameter is T t ? t : default(T));
        }
    }

    /// <summary>日志：追加到程序目录下的 ucf.log。</summary>
    public static class UcfContext
    {
        private static readonly object Sync = new object();

        public static string LogFile => Path.Combine(AppContext.BaseDirectory, "ucf.log");

        public static void LogInfo(string message, object context)
        {
            Write("INFO", message, context);
        }

        public static void LogException(Exception ex, object context)
        {
            Write("ERROR", ex?.ToString(), context);
        }

        private static void Write(string level, string message, object context)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message
                + (context == null ? "" : " | " + context) + Environment.NewLine;
            lock (Sync)
            {
                File.AppendAllText(LogFile, line);
            }
        }
    }
}
