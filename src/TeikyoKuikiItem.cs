/*
 * Row model for one area entry. The key code and names raise PropertyChanged through SetProperty,
 * three TeikyoInfo objects hold the per-service data, and two computed brushes color the city and
 * Name1 text by which name levels are filled. The constructor sets every name property and creates
 * a fresh TeikyoInfo for each of Ftth, Catv and Wiko, so none of them starts null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;

namespace jp.go.ixromex.Tools
{
    class TeikyoKuikiItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Nullable, so null is a valid third value beside true and false; it starts as true.
        /// </summary>
        private bool? isExpand = true;

        private Visibility visibility;
        private string keycode;
        private string prefName;
        private string cityName;
        private string name1;
        private string name2;
        private string kigoE;
        private string other;

        /// <summary>
        /// 展開フラグ
        /// </summary>
        public bool? IsExpand
        {
            get { return this.isExpand; }
            set { this.SetProperty(ref this.isExpand, value); }
        }

        /// <summary>
        /// 可視設定
        /// </summary>
        public Visibility Visibility
        {
            // 個別のボタンでVisibility制御するためバインドしておらず、飾りです。
            get { return this.visibility; }
            // A new value that differs from the old one still raises PropertyChanged under the
            // name Visibility.
            set { this.SetProperty(ref this.visibility, value); }
        }

        /// <summary>
        /// FTTH情報
        /// </summary>
        public TeikyoInfo Ftth { get; set; }

        /// <summary>
        /// CATV情報
        /// </summary>
        public TeikyoInfo Catv { get; set; }

        /// <summary>
        /// 無線アクセス情報
        /// </summary>
        public TeikyoInfo Wiko { get; set; }

        //-----------------------------------------------------
        /// <summary>
        /// キーコード
        /// </summary>
        public string Keycode
        {
            get { return this.keycode; }
            set { this.SetProperty(ref this.keycode, value); }
        }

        /// <summary>
        /// 都道府県
        /// </summary>
        public string PrefName
        {
            get { return this.prefName; }
            set { this.SetProperty(ref this.prefName, value); }
        }

        /// <summary>
        /// 市区町村
        /// </summary>
        public string CityName
        {
            get { return this.cityName; }
            set { this.SetProperty(ref this.cityName, value); }
        }

        /// <summary>
        /// 町字
        /// </summary>
        public string Name1
        {
            get { return this.name1; }
            set { this.SetProperty(ref this.name1, value); }
        }

        /// <summary>
        /// 街区
        /// </summary>
        public string Name2
        {
            get { return this.name2; }
            set { this.SetProperty(ref this.name2, value); }
        }

        /// <summary>
        /// 記号E
        /// </summary>
        public string KigoE
        {
            get { return this.kigoE; }
            set { this.SetProperty(ref this.kigoE, value); }
        }

        /// <summary>
        /// 備考欄
        /// </summary>
        public string Other
        {
            get { return this.other; }
            set { this.SetProperty(ref this.other, value); }
        }

        /// <summary>
        /// 提供区域リストアイテムのコンストラクタ
        /// </summary>
        public TeikyoKuikiItem(string keycode, string prefName, string cityName,
            string name1, string name2, string kigoE)
        {
            Keycode = keycode;
            PrefName = prefName;
            CityName = cityName;
            Name1 = name1;
            Name2 = name2;
            KigoE = kigoE;

            // Setting the name properties above raises no event yet, because no handler can be
            // subscribed during construction. Ftth, Catv and Wiko are plain auto-properties and
            // never notify when replaced.
            Ftth = new TeikyoInfo();
            Catv = new TeikyoInfo();
            Wiko = new TeikyoInfo();
        }

        /// <summary>
        /// 市区町村の地名表示色
        /// </summary>
        public Brush CityForground
        {
            get
            {
                // Black only when both Name1 and Name2 are empty, as for a city-level row. For
                // example, with Name1 set and Name2 empty, this is gray while Name1Forground is
                // black.
                return ((string.IsNullOrEmpty(this.Name1) && string.IsNullOrEmpty(this.Name2)) ? Brushes.Black : Brushes.Gray);
            }
        }

        /// <summary>
        /// 町字の地名表示色
        /// </summary>
        public Brush Name1Forground
        {
            get
            {
                // Computed on every read. Changing Name1 or Name2 raises PropertyChanged only
                // under those names, not for either brush property.
                return (string.IsNullOrEmpty(this.Name2) ? Brushes.Black : Brushes.Gray);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Skips the event when the value is unchanged, so setting the same name twice notifies
            // once. CallerMemberName supplies the property name, for example Keycode.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
