/*
 * A WPF user control that lists TeikyoKuikiItem rows, turns its inner button clicks into its own
 * bubbling routed events, and sorts the list when a column header is clicked. Each click handler
 * marks the inner Click handled and raises a named event with the clicked element as its source,
 * so the host listens for ExpandClick, KosetsuClick and the others. Four bool properties notify
 * bindings through SetProperty. The sortKey field remembers the header last sorted ascending, so
 * that a second click on the same header reverses the order.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// TeikyoKuikiControl.xaml の相互作用ロジック
    /// </summary>
    public partial class TeikyoKuikiControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the four bindable flags. The defaults leave IsMinkan and
        /// IsKosetsuEnabled true and both Sikoubi flags false.
        /// </summary>
        bool isMinkan = true;
        bool isKosetsuEnabled = true;
        bool isSikoubiEnabled = false;
        bool isSikoubiKosetsuEnabled = false;

        /// <summary>
        /// The header last sorted ascending. Null means the next click on any header sorts
        /// ascending.
        /// </summary>
        TextBlock sortKey = null;

        public TeikyoKuikiControl()
        {
            InitializeComponent();
            // Removes any entries placed directly in Items, because WPF rejects setting
            // ItemsSource, as Header_MouseUp does, while Items holds such entries.
            StackPanel.Items.Clear();
        }

        public bool IsMinkan
        {
            get { return this.isMinkan; }
            set { this.SetProperty(ref this.isMinkan, value); }
        }

        public bool IsKosetsuEnabled
        {
            get { return this.isKosetsuEnabled; }
            set { this.SetProperty(ref this.isKosetsuEnabled, value); }
        }

        public bool IsSikoubiEnabled
        {
            get { return this.isSikoubiEnabled; }
            set { this.SetProperty(ref this.isSikoubiEnabled, value); }
        }

        public bool IsSikoubiKosetsuEnabled
        {
            get { return this.isSikoubiKosetsuEnabled; }
            set { this.SetProperty(ref this.isSikoubiKosetsuEnabled, value); }
        }

        /// <summary>
        /// The Bubble strategy lets any ancestor of the control handle this event. The accessors
        /// below route += and -= through AddHandler and RemoveHandler.
        /// </summary>
        public static readonly RoutedEvent ExpandClickEvent = EventManager.RegisterRoutedEvent(
            "ExpandClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler ExpandClick
        {
            add { AddHandler(ExpandClickEvent, value); }
            remove { RemoveHandler(ExpandClickEvent, value); }
        }

        private void ExpandButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;    // ユーザーコントロール内にある親要素のイベントを発行させない
            // The clicked element is passed as the event source, so a handler reads e.Source to
            // learn which button fired. Every handler below follows this pattern.
            RaiseEvent(new RoutedEventArgs(ExpandClickEvent, sender));
        }

        public static readonly RoutedEvent TeikyoClickEvent = EventManager.RegisterRoutedEvent(
            "TeikyoClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler TeikyoClick
        {
            add { AddHandler(TeikyoClickEvent, value); }
            remove { RemoveHandler(TeikyoClickEvent, value); }
        }

        /// <summary>
        /// Follows the ExpandButton_Click pattern: the inner Click stops bubbling, and TeikyoClick
        /// goes out in its place.
        /// </summary>
        private void TeikyoButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;   
            RaiseEvent(new RoutedEventArgs(TeikyoClickEvent, sender));
        }

        public static readonly RoutedEvent TeikyoWariaiClickEvent = EventManager.RegisterRoutedEvent(
            "TeikyoWariaiClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler TeikyoWariaiClick
        {
            add { AddHandler(TeikyoWariaiClickEvent, value); }
            remove { RemoveHandler(TeikyoWariaiClickEvent, value); }
        }

        private void TeikyoWariaiRdButton_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(TeikyoWariaiClickEvent, sender));
        }

        public static readonly RoutedEvent KosetsuClickEvent = EventManager.RegisterRoutedEvent(
            "KosetsuClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler KosetsuClick
        {
            add { AddHandler(KosetsuClickEvent, value); }
            remove { RemoveHandler(KosetsuClickEvent, value); }
        }

        private void Kosetsu_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(KosetsuClickEvent, sender));
        }
        public static readonly RoutedEvent IchinenIkaClickEvent = EventManager.RegisterRoutedEvent(
            "IchinenIkaClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler IchinenIkaClick
        {
            add { AddHandler(IchinenIkaClickEvent, value); }
            remove { RemoveHandler(IchinenIkaClickEvent, value); }
        }

        private void IchinenIka_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(IchinenIkaClickEvent, sender));
        }

        public static readonly RoutedEvent Sikoubi50perIkaClickEvent = EventManager.RegisterRoutedEvent(
            "Sikoubi50perIkaClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler Sikoubi50perIkaClick
        {
            add { AddHandler(Sikoubi50perIkaClickEvent, value); }
            remove { RemoveHandler(Sikoubi50perIkaClickEvent, value); }
        }

        private void Sikoubi50perIka_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(Sikoubi50perIkaClickEvent, sender));
        }

        public static readonly RoutedEvent SikoubiKosetsuClickEvent = EventManager.RegisterRoutedEvent(
            "SikoubiKosetsuClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TeikyoKuikiControl));
        public event RoutedEventHandler SikoubiKosetsuClick
        {
            add { AddHandler(SikoubiKosetsuClickEvent, value); }
            remove { RemoveHandler(SikoubiKosetsuClickEvent, value); }
        }

        private void SikoubiKousetsu_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(SikoubiKosetsuClickEvent, sender));
        }

        private void Header_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //クリックしたヘッダーを取得。
            TextBlock tExcuteSortObj = (TextBlock)sender;

            //並び替えキーを決める。
            System.Func<TeikyoKuikiItem, object> key;
            // The cast above throws InvalidCastException if this handler is attached to anything
            // other than a TextBlock.
            System.Func<TeikyoKuikiItem, object> revKey;
            // Headers are matched by reference against the named elements. Any other TextBlock
            // falls to the last branch and sorts by Keycode.
            if (tExcuteSortObj == this.Name1Header)
            {
                // Ascending order swaps a null or empty name for a fixed placeholder string, so
                // such rows sort by that value. revKey keeps the raw value, so in descending order
                // null and empty names come after all others, because the default string comparer
                // ranks them lowest.
                key = x => string.IsNullOrEmpty( x.Name1 ) ? "힣" : x.Name1;
                revKey = x => x.Name1;
            }
            else if (tExcuteSortObj == this.Name2Header)
            {
                key = x => string.IsNullOrEmpty(x.Name2) ? "힣" : x.Name2;
                revKey = x => x.Name2;
            }
            else if (tExcuteSortObj == this.KigoEHeader)
            {
                key = x => string.IsNullOrEmpty(x.KigoE) ? "힣" : x.KigoE;
                revKey = x => x.KigoE;
            }
            else
            {
                // Uses the same selector in both directions, so null key codes come first when
                // ascending and last when descending.
                key = x => x.Keycode;
                revKey = key;
            }

            // Throws if ItemsSource is not a sequence of TeikyoKuikiItem. If it is null, the cast
            // passes and OrderBy throws ArgumentNullException. The new order is a deferred query
            // over whatever ItemsSource currently holds.
            var data = (IEnumerable<TeikyoKuikiItem>)this.StackPanel.ItemsSource;

            //正順と逆順のサイクリック
            if ((this.sortKey == null) || (this.sortKey != tExcuteSortObj))
            {
                this.StackPanel.ItemsSource = data.OrderBy(key);
                this.sortKey = tExcuteSortObj;
            }
            else
            {
                this.StackPanel.ItemsSource = data.OrderByDescending(revKey);
                this.sortKey = null;
            }



        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns without raising PropertyChanged when the value is equal under
        /// EqualityComparer&lt;T&gt;.Default. CallerMemberName fills propertyName with the calling
        /// property's name, such as IsMinkan.
        /// </summary>
        private void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void StackPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
