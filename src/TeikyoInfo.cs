/*
 * Holds the flags and the share value recorded for one service, with a separate pair describing
 * the state as of the enforcement date. Each public property reads its backing field and writes
 * through SetProperty. SetProperty stores a new value and raises PropertyChanged with the
 * property's name, so WPF bindings refresh. Writing a value equal to the current one changes
 * nothing and raises no event. No property checks or depends on another, so any combination of
 * flags can be stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// 役務(FTTH、CATV、無線アクセス)ごとの提供情報を提供するクラスです。
    /// </summary>
    class TeikyoInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 提供しているかどうかを示す値を取得または設定します。
        /// </summary>
        private bool isTeikyo;
        
        /// <summary>
        /// 提供しているかどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsTeikyo
        {
            get { return isTeikyo; }
            set { SetProperty(ref isTeikyo, value); }
        }

        /// <summary>
        /// 提供割合を取得または設定します。
        /// </summary>
        private Const.EnumTeikyo teikyoWariai;
        
        /// <summary>
        /// 提供割合を取得または設定します。
        /// </summary>
        public Const.EnumTeikyo TeikyoWariai
        {
            get { return teikyoWariai; }
            // TeikyoWariai is an enum, so any value, including one outside its declared members,
            // is stored without checking.
            set { SetProperty(ref teikyoWariai, value); }
        }
        
        /// <summary>
        /// 公設かどうかを示す値を取得または設定します。
        /// </summary>
        private bool isKosetsu;
        
        /// <summary>
        /// 公設かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsKosetsu
        {
            get { return isKosetsu; }
            set { SetProperty(ref isKosetsu, value); }
        }
        
        /// <summary>
        /// 一年以下が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        private bool isIchinenIka;
        
        /// <summary>
        /// 一年以下が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsIchinenIka
        {
            get { return isIchinenIka; }
            set { SetProperty(ref isIchinenIka, value); }
        }
        
        /// <summary>
        /// 施行日時点で提供が50%以下かどうかを示す値を取得または設定します。
        /// </summary>
        private bool isSikoubi50perIka;
        
        /// <summary>
        /// 施行日時点で提供が50%以下かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsSikoubi50perIka
        {
            get { return isSikoubi50perIka; }
            set { SetProperty(ref isSikoubi50perIka, value); }
        }
        
        /// <summary>
        /// 施行日時点で公設かどうかを示す値を取得または設定します。
        /// </summary>
        private bool isSikoubiKousetsu;
        
        /// <summary>
        /// 施行日時点で公設かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsSikoubiKousetsu
        {
            get { return isSikoubiKousetsu; }
            set { SetProperty(ref isSikoubiKousetsu, value); }
        }

        /// <summary>
        /// Raised by SetProperty only after a field actually changes; stays null until a binding or
        /// other listener subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ変更通知イベントを発行します。
        /// </summary>
        void SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Unchanged values return early with no event, so assigning true to IsTeikyo twice
            // raises PropertyChanged only once; for the enum, the default comparer compares the
            // underlying values.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            // The caller-member-name attribute fills propertyName with the calling property, so a
            // write to IsKosetsu reports "IsKosetsu"; the null-conditional call skips raising when
            // nobody is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
