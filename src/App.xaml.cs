using System.Text;
using System.Windows;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Const.SHIFT_JIS が使えるように、起動時にコードページのエンコーディングを登録します。
        /// </summary>
        static App()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
