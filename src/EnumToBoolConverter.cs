/*
 * Binds a group of radio buttons to one enum property: each button passes its own value as the
 * converter parameter, is checked when the property equals it, and writes that value back when it
 * is checked.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// 列挙値がパラメータと等しいかどうかをラジオボタンのチェックに変換します。
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        /// <summary>
        /// 値がパラメータと等しい場合にtrueを返します。
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // object.Equals on boxed enums compares both type and value, so the parameter must be
            // a value of the same enum type.
            return Equals(value, parameter);
        }

        /// <summary>
        /// チェックされた場合はパラメータを返し、外された場合は何もしません。
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When a button is unchecked, DoNothing leaves the source alone, so the button losing
            // its check can't overwrite the value the newly checked button just set.
            return Equals(value, true) ? parameter : Binding.DoNothing;
        }
    }
}
