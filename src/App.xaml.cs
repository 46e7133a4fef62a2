using System.Windows;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
    }
}
