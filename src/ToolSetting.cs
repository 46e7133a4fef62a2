/*
 * Holds the tool's start-up mode, the business name and the corporate number as bindable
 * properties. The dialog uses an instance as its DataContext. Each setter goes through
 * SetProperty, which raises PropertyChanged only when the value really changes. CopyFrom lets one
 * instance take over all three values from another.
 */
using log4net;
using System;
using System.Windows;
using static jp.go.ixromex.Tools.Const;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// 本ツールの動作設定モードを提供します。
    /// </summary>
    public class ToolSetting : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// ツールの起動モードを取得または設定します。
        /// </summary>
        private ToolMode mode;

        /// <summary>
        /// ツールの起動モードを取得または設定します。
        /// </summary>
        public ToolMode Mode
        {
            get { return mode; }
            set { SetProperty(ref mode, value); }
        }

        /// <summary>
        /// 事業所名称を取得または設定します。
        /// </summary>
        private string jigyoshaName;

        /// <summary>
        /// 事業所名称を取得または設定します。
        /// </summary>
        public string JigyoshaName
        {
            get { return jigyoshaName; }
            set { SetProperty(ref jigyoshaName, value); }
        }

        /// <summary>
        /// 法人番号を取得または設定します。
        /// </summary>
        private string hojinNo;

        /// <summary>
        /// 法人番号を取得または設定します。
        /// </summary>
        public string HojinNo
        {
            get { return hojinNo; }
            set { SetProperty(ref hojinNo, value); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ変更通知イベントを発行します。
        /// </summary>
        void SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Strings compare by value here, so assigning an equal HojinNo string built elsewhere
            // raises no event.
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// プロパティ値をコピーします。
        /// </summary>
        /// <param name="setting">コピー元</param>
        public void CopyFrom(ToolSetting setting)
        {
            // Reads the source's backing fields but writes through this instance's properties, so
            // only values that differ raise PropertyChanged here. A null setting throws
            // NullReferenceException, and copying an instance onto itself raises nothing.
            this.Mode = setting.mode;
            this.JigyoshaName = setting.jigyoshaName;
            this.HojinNo = setting.hojinNo;
        }
    }
}
