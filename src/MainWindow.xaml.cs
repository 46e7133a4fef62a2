using static jp.go.ixromex.Tools.Const;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;

namespace jp.go.ixromex.Tools {
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window {

        /// <summary>
        /// Backend instance obtained once in the constructor and used by every handler to load and
        /// save data.
        /// </summary>
        private Backend backend;
        /// <summary>
        /// 提供区域
        /// </summary>
        private List<TeikyoKuikiItem> teikyoKuikiItems { get; set; }

        /// <summary>
        /// Kept as the same instance for the window's lifetime: ShowSetting copies accepted values
        /// into it instead of replacing it.
        /// </summary>
        public ToolSetting toolSetting { get; set; }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainWindow() {
            this.InitializeComponent();
            this.backend = Backend.GetBackend();
            // The process exits with code 1 only when both files are missing; if either one
            // exists, startup continues.
            if ( !File.Exists(DBFILE) && !File.Exists(OUTPUT_FILE_NAME)) {
                System.Environment.Exit(1);
            }
            // A null result means no stored settings, so defaults are created and the config
            // dialog opens with isConfigButtonClick false; teikyoKuikiItems is still null then, so
            // ShowSetting skips its reload step.
            this.toolSetting = this.backend.GetToolSetting();
            if (this.toolSetting == null) {
                this.toolSetting = new ToolSetting();
                this.ShowSetting(false); // 設定画面を表示
            }

            // 設定値から民間事業者モードかどうかを取得し設定
            this.TeikyoKuikiControl.IsMinkan = this.toolSetting.Mode == ToolMode.MODE_MINKAN;
            // The public-works option is enabled only in MODE_MINKAN; ShowSetting repeats these
            // same rules after the dialog is accepted.
            this.TeikyoKuikiControl.IsKosetsuEnabled = this.TeikyoKuikiControl.IsMinkan;

            // App.configから施行日時点の項目が有効かどうかを取得し設定
            this.TeikyoKuikiControl.IsSikoubiEnabled = Backend.GetAppConfigSikoubiEnable();
            // The 施行日 public-works column is enabled only when both the App.config flag and
            // MODE_MINKAN are true.
            if (this.TeikyoKuikiControl.IsSikoubiEnabled && this.TeikyoKuikiControl.IsMinkan ) {
                this.TeikyoKuikiControl.IsSikoubiKosetsuEnabled = true;
            }
            else {
                this.TeikyoKuikiControl.IsSikoubiKosetsuEnabled = false;
            }
            // Must run after the flags above are set, because SelectTodofuken passes IsMinkan and
            // IsSikoubiEnabled to the backend when it loads the list.
            SelectTodofuken("東京都");
        }

        /// <summary>
        /// 管理者設定ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigButton_Click(object sender, RoutedEventArgs e) {
            this.ShowSetting(true);
        }

        /// <summary>
        /// Edits a copy of the settings, so cancelling the dialog leaves toolSetting untouched.
        /// </summary>
        private void ShowSetting( bool isConfigButtonClick) {
            var tempToolSetting = new ToolSetting();
            tempToolSetting.CopyFrom(this.toolSetting);

            var dlg = new ConfigDialog(isConfigButtonClick) {
                DataContext = tempToolSetting,
                IsSikoubiEnabled = this.TeikyoKuikiControl.IsSikoubiEnabled,
            };
            // On OK the copy is written back, the mode flags are recomputed as in the constructor,
            // the settings are stored, and an already loaded list is saved and reloaded so its
            // items follow the new mode.
            if (dlg.ShowDialog() == true) {
                this.toolSetting.CopyFrom(tempToolSetting);
                this.TeikyoKuikiControl.IsMinkan = this.toolSetting.Mode == ToolMode.MODE_MINKAN;
                this.TeikyoKuikiControl.IsKosetsuEnabled = this.TeikyoKuikiControl.IsMinkan;

                if (this.TeikyoKuikiControl.IsSikoubiEnabled && this.TeikyoKuikiControl.IsMinkan)
                {
                    this.TeikyoKuikiControl.IsSikoubiKosetsuEnabled = true;
                }
                else
                {
                    this.TeikyoKuikiControl.IsSikoubiKosetsuEnabled = false;
                }

                this.backend.UpdateToolSetting(this.toolSetting);
                if (this.teikyoKuikiItems != null) {
                    // 提供区域の差し替え
                    this.backend.UpdateTeikyokuiki(this.teikyoKuikiItems, this.toolSetting);
                    // Recovers the selected prefecture from the Tag set by SelectTodofuken; if no
                    // TextBlock is tagged, prefName stays null and null is passed on.
                    string prefName = null;
                    foreach (var treeNode in this.TodofukenStackPanel.Children) {
                        if ((string)(treeNode as TextBlock).Tag == "selected") {
                            prefName = (treeNode as TextBlock).Text;
                            break;
                        }
                    }
                    SelectTodofuken(prefName);
                }
            }
        }

        /// <summary>
        /// 町字市区町村表示
        /// </summary>
        private void ShowMachiaza() {
            // 表示対象の町字
            IEnumerable<TeikyoKuikiItem> list = this.teikyoKuikiItems;
            // An empty selected value, which is the blank first entry added by SelectTodofuken,
            // means all cities are shown.
            if (!string.IsNullOrEmpty((string)this.citySelect.SelectedValue)) {
                list = list.Where(x => x.CityName == (string)this.citySelect.SelectedValue);
            }
            var searchKey = this.ctiySearch.Text;
            // With no search text, only Visible items appear, so expand and collapse state
            // applies. With search text, visibility is ignored and the match is a substring of
            // CityName, Name1, Name2 and KigoE joined; for example, the key 中央 matches an item
            // whose CityName is 中央区.
            if (string.IsNullOrWhiteSpace(searchKey)) {
                list = list.Where(x => x.Visibility == System.Windows.Visibility.Visible);
                this.TeikyoKuikiControl.StackPanel.ItemsSource = list;
            } else {
                list = list.Where(x => (x.CityName + x.Name1 + x.Name2+x.KigoE).Contains(searchKey));
                this.TeikyoKuikiControl.StackPanel.ItemsSource = list;
                // list is a deferred LINQ query, so Count and First each run the filters again
                // over teikyoKuikiItems.
                if (list.Count() > 0) {
                    this.TeikyoKuikiControl.StackPanel.ScrollIntoView(list.First());
                }
            }
        }

        /// <summary>
        /// 展開ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpandButton_Click(object sender, RoutedEventArgs e) {
            // The clicked item's IsExpand is read as it stands when the handler runs: true shows
            // its descendants and any other value hides them.
            var item = (e.OriginalSource as Control).DataContext as TeikyoKuikiItem;
            var keycode = item.Keycode;
            var visibility = Visibility.Visible;
            if (item.IsExpand != true) {
                visibility = Visibility.Collapsed;
            }
            // Affects every item whose keycode starts with the clicked keycode, at all depths; for
            // example, expanding 13101 shows both 13101001 and 13101001001, whatever their own
            // IsExpand. The clicked item itself is excluded.
            this.teikyoKuikiItems.Where(x => x.Keycode.StartsWith(keycode) && x.Keycode != keycode).AsParallel().ForAll(x => x.Visibility = visibility);
            this.ShowMachiaza();
        }

        /// <summary>
        /// 提供可能ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeikyoButton_Click(object sender, RoutedEventArgs e) {
            // Picks which sub-record to change from the button's Name; any name other than the
            // FTTH and CATV ones falls through to Wiko.
            Action<TeikyoKuikiItem, bool> setter = null;
            Func<TeikyoKuikiItem, bool> getter = null;
            switch ((e.OriginalSource as ToggleButton).Name) {
                case "FtthTeikyoButton":
                    setter = (item, value) => item.Ftth.IsTeikyo = value;
                    getter = (item) => item.Ftth.IsTeikyo;
                    break;
                case "CatvTeikyoButton":
                    setter = (item, value) => item.Catv.IsTeikyo = value;
                    getter = (item) => item.Catv.IsTeikyo;
                    break;
                default:
                    setter = (item, value) => item.Wiko.IsTeikyo = value;
                    getter = (item) => item.Wiko.IsTeikyo;
                    break;
            }
            // The getter reads the clicked item's current value, and InputEventBase copies that
            // value to the matching descendants and updates the parents.
            this.InputEventBase(sender, e, setter, getter);
        }

        /// <summary>
        /// 提供条件ラジオボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeikyoWariaiRdButton_Click(object sender, RoutedEventArgs e) {
            // Each setter also calls Backend.SetKosetsuSikoubiItems on the changed sub-record with
            // the current mode flags, so this runs once for every item the enum InputEventBase
            // updates.
            Action<TeikyoKuikiItem, EnumTeikyo> setter = null;
            Func<TeikyoKuikiItem, EnumTeikyo> getter = null;

            switch ((e.OriginalSource as RadioButton).Name) {
                case "Ftth00perIjyoRdButton":
                case "Ftth10perKoeRdButton":
                case "Ftth50perKoeRdButton":
                    setter = (item, value) =>
                    {
                        item.Ftth.TeikyoWariai = value;
                        Backend.SetKosetsuSikoubiItems(this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled, item.Ftth);
                    };
                    getter = (item) => item.Ftth.TeikyoWariai;
                    break;
                case "Catv00perIjyoRdButton":
                case "Catv10perKoeRdButton":
                case "Catv50perKoeRdButton":
                    setter = (item, value) =>
                    {
                        item.Catv.TeikyoWariai = value;
                        Backend.SetKosetsuSikoubiItems(this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled, item.Catv);
                    };
                    getter = (item) => item.Catv.TeikyoWariai;
                    break;
                default:
                    setter = (item, value) =>
                    {
                        item.Wiko.TeikyoWariai = value;
                        Backend.SetKosetsuSikoubiItems(this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled, item.Wiko);
                    };
                    getter = (item) => item.Wiko.TeikyoWariai;
                    break;
            }
            // The enum overload copies the value downward only; parents are not changed for radio
            // buttons.
            this.InputEventBase(sender, e, setter, getter);
        }



        /// <summary>
        /// 公設のクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Kosetsu_Click(object sender, RoutedEventArgs e) {

            // Same dispatch pattern as TeikyoButton_Click, for the public-works tick box.
            Action<TeikyoKuikiItem, bool> setter = null;
            Func<TeikyoKuikiItem, bool> getter = null;
            switch ((e.OriginalSource as CheckBox).Name) {
                case "FtthKosetsuCheckBox":
                    setter = (item, value) => item.Ftth.IsKosetsu = value;
                    getter = (item) => item.Ftth.IsKosetsu;
                    break;
                case "CatvKosetsuCheckBox":
                    setter = (item, value) => item.Catv.IsKosetsu = value;
                    getter = (item) => item.Catv.IsKosetsu;
                    break;
                default:
                    setter = (item, value) => item.Wiko.IsKosetsu = value;
                    getter = (item) => item.Wiko.IsKosetsu;
                    break;
            }
            this.InputEventBase(sender, e, setter, getter);
        }

        /// <summary>
        /// 1年以内のクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IchinenIka_Click(object sender, RoutedEventArgs e) {

            // Same dispatch pattern, for the within-one-year tick box.
            Action<TeikyoKuikiItem, bool> setter = null;
            Func<TeikyoKuikiItem, bool> getter = null;
            switch ((e.OriginalSource as CheckBox).Name) {
                case "FtthIchinenIkaCheckBox":
                    setter = (item, value) => item.Ftth.IsIchinenIka = value;
                    getter = (item) => item.Ftth.IsIchinenIka;
                    break;
                case "CatvIchinenIkaCheckBox":
                    setter = (item, value) => item.Catv.IsIchinenIka = value;
                    getter = (item) => item.Catv.IsIchinenIka;
                    break;
                default:
                    setter = (item, value) => item.Wiko.IsIchinenIka = value;
                    getter = (item) => item.Wiko.IsIchinenIka;
                    break;
            }
            this.InputEventBase(sender, e, setter, getter);
        }

        /// <summary>
        /// 施行日時点で50%以下のクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sikoubi50perIka_Click(object sender, RoutedEventArgs e) {
            // Same dispatch pattern, for the 50%-or-less-at-施行日 tick box.
            Action<TeikyoKuikiItem, bool> setter = null;
            Func<TeikyoKuikiItem, bool> getter = null;
            switch ((e.OriginalSource as CheckBox).Name) {
                case "FtthSikoubi50perIkaCheckBox":
                    setter = (item, value) => item.Ftth.IsSikoubi50perIka = value;
                    getter = (item) => item.Ftth.IsSikoubi50perIka;
                    break;
                case "CatvSikoubi50perIkaCheckBox":
                    setter = (item, value) => item.Catv.IsSikoubi50perIka = value;
                    getter = (item) => item.Catv.IsSikoubi50perIka;
                    break;
                default:
                    setter = (item, value) => item.Wiko.IsSikoubi50perIka = value;
                    getter = (item) => item.Wiko.IsSikoubi50perIka;
                    break;
            }
            this.InputEventBase(sender, e, setter, getter);
        }

        /// <summary>
        /// 施行日時点での公設のクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SikoubiKousetsu_Click(object sender, RoutedEventArgs e)
        {

            // Same dispatch pattern, for the public-works-at-施行日 tick box.
            Action<TeikyoKuikiItem, bool> setter = null;
            Func<TeikyoKuikiItem, bool> getter = null;
            switch ((e.OriginalSource as CheckBox).Name)
            {
                case "FtthSikoubiKousetsuCheckBox":
                    setter = (item, value) => item.Ftth.IsSikoubiKousetsu = value;
                    getter = (item) => item.Ftth.IsSikoubiKousetsu;
                    break;
                case "CatvSikoubiKousetsuCheckBox":
                    setter = (item, value) => item.Catv.IsSikoubiKousetsu = value;
                    getter = (item) => item.Catv.IsSikoubiKousetsu;
                    break;
                default:
                    setter = (item, value) => item.Wiko.IsSikoubiKousetsu = value;
                    getter = (item) => item.Wiko.IsSikoubiKousetsu;
                    break;
            }
            this.InputEventBase(sender, e, setter, getter);
        }

        /// <summary>
        /// 提供可能・公設・１年以内など
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="setter"></param>
        /// <param name="getter"></param>
        private void InputEventBase(object sender, RoutedEventArgs e,
                Action<TeikyoKuikiItem, bool> setter,
                Func<TeikyoKuikiItem, bool> getter) {

            // The new value comes from the clicked item, which is itself among the targets because
            // its keycode starts with itself.
            var source = (e.OriginalSource as Control).DataContext as TeikyoKuikiItem;
            var keycode = source.Keycode;
            var kigoe = source.KigoE;
            var value = getter(source);

            // Targets must match on both the keycode prefix and the KigoE prefix, so items under
            // the same keycode with a different KigoE keep their value.
            foreach(var item in this.teikyoKuikiItems.Where(x=> x.Keycode.StartsWith(keycode) && x.KigoE.StartsWith(kigoe)))
            {
                setter(item, value);
            }

            // 提供可能チェックが入っている場合
            if (value) {
                // When the value is true, each parent becomes true only if every item strictly
                // below it by keycode is already true, whatever its KigoE. All is true on an empty
                // set, so a parent with no items below it is set to true.
                string[] parents = KeycodeUtil.getParents(keycode);

                // An outer parent's descendants include the items of inner parents, so an outer
                // parent passes only if those inner parent items are already true when it is
                // checked; the order getParents returns therefore matters.
                for (int i = 0; i < parents.Length; i++) {
                    string p = parents[i];
                    //子供がすべてチェックされているなら
                    if (this.teikyoKuikiItems.Where(x => x.Keycode.StartsWith(p) && x.Keycode != p).All(x => getter(x))) {
                        //親はチェックする
                        this.teikyoKuikiItems.Where(x => x.Keycode == p).AsParallel().ForAll(x => setter(x, true));
                    }
                }
            } else {
                // Clearing one item clears every parent at once: for example, unticking an item
                // two levels down sets both ancestors to false without checking their other
                // children.
                var parents = KeycodeUtil.getParents(keycode);
                //親のチェック解除
                foreach (var item in this.teikyoKuikiItems.Where(x => parents.Contains(x.Keycode))) {
                    setter(item, false);
                }
            }
        }

        /// <summary>
        /// 提供条件ラジオボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="setter"></param>
        /// <param name="getter"></param>
        private void InputEventBase(object sender, RoutedEventArgs e,
                Action<TeikyoKuikiItem, EnumTeikyo> setter,
                Func<TeikyoKuikiItem, EnumTeikyo> getter) {
            // Same targeting rule as the bool overload: keycode prefix plus KigoE prefix,
            // including the clicked item.
            var source = (e.OriginalSource as Control).DataContext as TeikyoKuikiItem; // Control から VM を取得
            var keycode = source.Keycode;
            var kigoe = source.KigoE;
            var value = getter(source);

            //子階層分も更新　
            foreach (var item in this.teikyoKuikiItems.Where(x => x.Keycode.StartsWith(keycode) && x.KigoE.StartsWith(kigoe))) {
                setter(item, value);
            }
        }

        /// <summary>
        /// 市区町村select change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CitySelect_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Clearing the text raises CtiySearch_TextChanged when the text was not already empty,
            // so ShowMachiaza may run twice for one selection change.
            this.ctiySearch.Text = "";
            if (e.AddedItems.Count == 0) {
                //まれにcomboboxアイテムが空の状態で選択トリガーが走るので無視する
                return;
            }
            this.ShowMachiaza();
        }

        /// <summary>
        /// 市区町村検索欄changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CtiySearch_TextChanged(object sender, TextChangedEventArgs e) {
            // Every keystroke rebuilds the filtered list.
            ShowMachiaza();
        }

        /// <summary>
        /// 都道府県のクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Todofuken_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // 提供区域の差し替え
            this.backend.UpdateTeikyokuiki(this.teikyoKuikiItems, this.toolSetting);
            // The save above has to come first, because SelectTodofuken replaces teikyoKuikiItems
            // and would drop edits that were not yet saved in the old list.
            SelectTodofuken((sender as TextBlock).Text);
        }

        private void SelectTodofuken(string prefname) {
            // Replaces the whole list. Items with keycodes longer than 5 start collapsed, and
            // items with keycodes of 5 or fewer characters have IsExpand reset to false.
            this.teikyoKuikiItems = this.backend.GetTeikyoKuikiByPrefname(prefname, this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled);
            //表示を変更
            this.teikyoKuikiItems.AsParallel().ForAll(x => {
                if (x.Keycode.Length > 5) {
                    x.Visibility = Visibility.Collapsed;
                } else {
                    x.IsExpand = false;
                }
            });
            // The first view shows only the keycode-length-5 items, until the city selection below
            // triggers ShowMachiaza.
            var list = this.teikyoKuikiItems.Where(x => x.Keycode.Length == 5);
            this.TeikyoKuikiControl.StackPanel.ItemsSource = list;
            this.TeikyoKuikiControl.StackPanel.ScrollIntoView(list.First());

            //市区町村リスト作成
            var cityNames = this.teikyoKuikiItems.Select(x => x.CityName).Distinct().ToList();
            // The blank entry at index 0 stands for all cities.
            cityNames.Insert(0, "");
            this.citySelect.ItemsSource = cityNames;
            // Going through -1 before setting 0 forces a SelectionChanged with an added item even
            // when the index was already 0, so ShowMachiaza runs against the new list.
            this.citySelect.SelectedIndex = -1;
            this.citySelect.SelectedIndex = 0;

            // Tags exactly one TextBlock whose text equals prefname and clears the rest;
            // ShowSetting and the CSV handlers later read this tag back.
            foreach (var treeNode in this.TodofukenStackPanel.Children) {
                if ((treeNode as TextBlock).Text == prefname) {
                    (treeNode as TextBlock).Tag = "selected";
                } else {
                    (treeNode as TextBlock).Tag = "";
                }
            }
        }

        /// <summary>
        /// csv出力のクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutputCSV_Click(object sender, RoutedEventArgs e) {
            //まずデータベースを更新
            this.backend.UpdateTeikyokuiki(this.teikyoKuikiItems, this.toolSetting);
            // The database is written before this check, so current edits are saved even when
            // export stops here.
            if(String.IsNullOrWhiteSpace(this.toolSetting.JigyoshaName) || String.IsNullOrWhiteSpace(this.toolSetting.HojinNo)) {
                
                MessageBox.Show("出力前に､事業者名及び法人番号を設定してください｡",
                                "",
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                return;
            }

            var dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Title = "保存先を選択して下さい｡";
            // The default name is the HojinNo and the current local date as two-digit year, month
            // and day, joined by an underscore and wrapped in 【】, with a .csv extension.
            dlg.FileName = $"【{this.toolSetting.HojinNo}_{DateTime.Now.ToString("yyMMdd")}】.csv";
            dlg.Filter = "提供区域データ(*.csv)|*.csv";
            var res = dlg.ShowDialog();
            if (res != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            // OutputList reports success as a bool, and each result gets its own message.
            if (this.backend.OutputList(dlg.FileName, this.toolSetting)) {
                MessageBox.Show("保存しました｡\n\n出力したCSVファイルをサンプル庁宛に送付する際、zipファイル等にパスワードを設定の上、送付してください。",
                                "CSV出力",
                                MessageBoxButton.OK,
                                MessageBoxImage.Information);
            } else {
                MessageBox.Show("保存できませんでした｡");
            }
        }

        /// <summary>
        /// 終了時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // 提供区域の差し替え
            this.backend.UpdateTeikyokuiki(this.teikyoKuikiItems, this.toolSetting);
        }

        /// <summary>
        /// Shows a fixed message and then ends the process with exit code 0, unlike the
        /// constructor's exit code 1.
        /// </summary>
        private void ApplicationExit() {
            MessageBox.Show("ツールを実行できません｡");
            System.Environment.Exit(0);
        }


        /// <summary>
        /// 読込のクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputCSV_Click(object sender, RoutedEventArgs e) {
            // 提供区域の差し替え
            this.backend.UpdateTeikyokuiki(this.teikyoKuikiItems, this.toolSetting);


            // Multiselect is false, so FileNames holds the single chosen file.
            var dlg = new System.Windows.Forms.OpenFileDialog {
                CheckFileExists = true,
                Multiselect = false,
                Filter = "提供区域データ(*.csv)|*.csv"
            };
            if(dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            // A non-null message means validation failed; it is shown and the import stops.
            string message = this.backend.ValidateTeikyoKuikiData(dlg.FileNames);
            if (message != null) {
                MessageBox.Show(message);
                return;
            }

            var res = MessageBox.Show(this
                                    , QUESTION_MESSAGE_TORIKOMI
                                    , CSVREAD_MESSAGE_CAPTION[EnumCSVReadType.TORIKOMI]
                                    , MessageBoxButton.OKCancel
                                    , MessageBoxImage.Warning);
            if (MessageBoxResult.Cancel == res) {
                return;
            }

            // A second, mode-dependent confirmation; Cancel at either prompt stops the import
            // before anything changes.
            res = Backend.ShowCsvReadMessage(this, this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled, EnumCSVReadType.TORIKOMI);

            if (MessageBoxResult.Cancel == res) {
                return;
            }

            // The insert runs only after BackupBackdata reports success; a false result from
            // either call returns without reloading or showing the success message.
            if (!this.backend.BackupBackdata()) {
                return;
            }

            if (!this.backend.InsertTeikyoKuiki(dlg.FileNames, this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled)) {
                return;
            }

            // Reloads the prefecture that was selected so the view shows the imported data.
            string prefName = null;
            foreach (var treeNode in this.TodofukenStackPanel.Children) {
                if ((string)(treeNode as TextBlock).Tag == "selected") {
                    prefName = (treeNode as TextBlock).Text;
                    break;
                }
            }
            SelectTodofuken(prefName);

            MessageBox.Show("提供区域を取り込みました｡");
        }

        /// <summary>
        /// 結合のクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputAddCSV_Click(object sender, RoutedEventArgs e) {
            // 提供区域の差し替え
            this.backend.UpdateTeikyokuiki(this.teikyoKuikiItems, this.toolSetting);

            var dlg = new System.Windows.Forms.OpenFileDialog {
                CheckFileExists = true,
                Multiselect = false,
                Filter = "提供区域データ(*.csv)|*.csv"
            };
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                return;
            }

            // Same validate, confirm, back up, then write sequence as InputCSV_Click, but using
            // the merge texts and MergeTeikyoKuiki instead of InsertTeikyoKuiki.
            string message = this.backend.ValidateTeikyoKuikiData(dlg.FileNames);
            if (message != null) {
                MessageBox.Show(message);
                return;
            }

            var res = MessageBox.Show(this
                                    , QUESTION_MESSAGE_KETSUGO
                                    , CSVREAD_MESSAGE_CAPTION[EnumCSVReadType.KETSUGO]
                                    , MessageBoxButton.OKCancel
                                    , MessageBoxImage.Warning);
            if (MessageBoxResult.Cancel == res) {
                return;
            }

            res = Backend.ShowCsvReadMessage(this, this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled, EnumCSVReadType.KETSUGO);

            if (MessageBoxResult.Cancel == res) {
                return;
            }

            if (!this.backend.BackupBackdata()) {
                return;
            }

            // A false result returns without reloading, so the view keeps the list as it was
            // before the merge.
            if (!this.backend.MergeTeikyoKuiki(dlg.FileNames, this.TeikyoKuikiControl.IsMinkan, this.TeikyoKuikiControl.IsSikoubiEnabled)) {
                return;
            }

            // Re-reads the selected prefecture from its Tag and reloads it so the merged data is
            // shown.
            string prefName = null;
            foreach (var treeNode in this.TodofukenStackPanel.Children) {
                if ((string)(treeNode as TextBlock).Tag == "selected") {
                    prefName = (treeNode as TextBlock).Text;
                    break;
                }
            }
            SelectTodofuken(prefName);

            MessageBox.Show("提供区域を結合しました｡");
        }
    }
}
