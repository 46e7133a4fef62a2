/*
 * Edits a ToolSetting supplied as the DataContext in a modal window. The Loaded handler records
 * the starting Mode, and the OK handler compares it with the current Mode, so Loaded must run
 * before OK for that comparison to mean anything. OK first narrows and checks the corporate number
 * in the HojinNo box. Only when the dialog was opened from the settings button does it then ask
 * Backend to confirm a mode change. The dialog closes with a true result only if every required
 * step passes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// ConfigDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ConfigDialog : Window
    {
        /// <summary>
        /// 施行日時点の項目が有効かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsSikoubiEnabled { get; set; }
        
        /// <summary>
        /// 設定ボタンが押下されたかどうかを示す値を取得または設定します。
        /// </summary>
        bool _isConfigButtonClick { get; set; }

        /// <summary>
        /// ダイアログ表示時のツールの起動モードを取得または設定します。
        /// </summary>
        Const.ToolMode _beforeMode { get; set; }

        /// <summary>
        /// オブジェクトの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="isConfigButtonClick">設定ボタンが押下されたかどうかを示す値</param>
        public ConfigDialog(bool isConfigButtonClick)
        {
            InitializeComponent();
            _isConfigButtonClick = isConfigButtonClick;
        }

        /// <summary>
        /// クリックしたときに発生するイベントです。
        /// </summary>
        /// <param name="sender">登録ボタン</param>
        /// <param name="e">イベント発生時の情報</param>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            //入力値検証
            if (!Validate())
            {
                MessageBox.Show(Const.ERROR_MESSAGE_HOJIN_NO, "",MessageBoxButton.OK,MessageBoxImage.Warning);
                // Marking the event handled and returning leaves DialogResult unset, so the window
                // stays open for the user to correct the number.
                e.Handled = true;
                return;
            }

            // 設定ボタンを押されて、起動モードが変わった場合、
            // 確認画面を表示する。
            if (_isConfigButtonClick)
            {
                var setting = (ToolSetting)this.DataContext;
                // Any result other than OK keeps the dialog open, and DialogResult stays unset.
                if (Backend.ShowConfigModeChangeMessage(this, this.IsSikoubiEnabled, _beforeMode, setting.Mode) != MessageBoxResult.OK)
                {
                    e.Handled = true;
                    return;
                }
            }
            // Reached only after validation succeeds and, for a settings-button opening, the
            // change is confirmed.
            DialogResult = true;
        }

        /// <summary>
        /// 入力値を検証します。
        /// </summary>
        /// <returns>true：エラーなし　false：エラー</returns>
        private bool Validate()
        {
            string hojinNo = HojinNo.Text;
            // Converts wide characters to narrow ones using the Japanese locale 1041, so
            // full-width digits such as "１２３" become "123" before the check runs.
            hojinNo = Microsoft.VisualBasic.Strings.StrConv(hojinNo, Microsoft.VisualBasic.VbStrConv.Narrow, 1041);

            bool isValid = Backend.CheckHojinNo(hojinNo);
            if (isValid)
            {
                HojinNo.Text = hojinNo;
                // Pushes the rewritten text into the bound source right away, so the DataContext
                // holds the narrowed number before the dialog closes.
                BindingOperations.GetBindingExpression(HojinNo, TextBox.TextProperty).UpdateSource();
            }
            return isValid;
        }

        /// <summary>
        /// 対象ダイアログ初期表示時に発生するイベントです。
        /// </summary>
        /// <param name="sender">設定ダイアログ</param>
        /// <param name="e">イベント発生時の情報</param>
        private void ConfigDialog_Loaded(object sender, RoutedEventArgs e)
        {
            var setting = (ToolSetting)this.DataContext;
            // Taken at load time, before the user edits the bound Mode, so it holds the mode the
            // dialog started with.
            _beforeMode = setting.Mode;
        }
    }
}
