using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// 定給情報を提供するクラスです。
    /// </summary>
    class TeikyoInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// クロージング側の「定給」が定給有の定給割合かどうかを示す値を取得または設定します。
        /// </summary>
        private bool isTeikyo;
        
        /// <summary>
        /// クロージング側の「定給」が定給有の定給割合かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsTeikyo
        {
            get { return isTeikyo; }
            // Every setter goes through SetProperty, which is what lets bound controls follow
            // changes made in code as well as from the UI.
            set { SetProperty(ref isTeikyo, value); }
        }

        /// <summary>
        /// クロージング側の「定給」の定給利用割合を取得または設定します。
        /// </summary>
        private Const.EnumTeikyo teikyoWariai;
        
        /// <summary>
        /// クロージング側の「定給」の定給利用割合を取得または設定します。
        /// </summary>
        public Const.EnumTeikyo TeikyoWariai
        {
            get { return teikyoWariai; }
            // An enum value from Const is compared by value, so assigning the same member twice
            // raises no change notification.
            set { SetProperty(ref teikyoWariai, value); }
        }
        
        /// <summary>
        /// 確定報酬が全額定給かどうかを示す値を取得または設定します。
        /// </summary>
        private bool isKosetsu;
        
        /// <summary>
        /// 確定報酬が全額定給かどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsKosetsu
        {
            get { return isKosetsu; }
            set { SetProperty(ref isKosetsu, value); }
        }
        
        /// <summary>
        /// 契約期間が1年以下の定給連動型の確定報酬が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        private bool isIchinenIka;
        
        /// <summary>
        /// 契約期間が1年以下の定給連動型の確定報酬が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsIchinenIka
        {
            get { return isIchinenIka; }
            set { SetProperty(ref isIchinenIka, value); }
        }
        
        /// <summary>
        /// 指標A及びBの加重平均値が50%以上の場合の確定報酬が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        private bool isSikoubi50perIka;
        
        /// <summary>
        /// 指標A及びBの加重平均値が50%以上の場合の確定報酬が選択されているかどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsSikoubi50perIka
        {
            get { return isSikoubi50perIka; }
            set { SetProperty(ref isSikoubi50perIka, value); }
        }
        
        /// <summary>
        /// 業績連動指標が業績連動型の定給として追加されるかどうかを示す値を取得または設定します。
        /// </summary>
        private bool isSikoubiKousetsu;
        
        /// <summary>
        /// 業績連動指標が業績連動型の定給として追加されるかどうかを示す値を取得または設定します。
        /// </summary>
        public bool IsSikoubiKousetsu
        {
            get { return isSikoubiKousetsu; }
            set { SetProperty(ref isSikoubiKousetsu, value); }
        }

        /// <summary>
        /// Stays null until a listener subscribes, which is why the invoke uses the
        /// null-conditional operator.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ変更通知イベントを発行します。
        /// </summary>
        void SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Setting a property to the value it already holds does nothing and raises no event,
            // so bindings are not refreshed for a repeated assignment.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            // The name comes from CallerMemberName, so each property setter must call this
            // directly for the event to carry the right property name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
