/*
 * Walks key codes up a hierarchy by length alone: 11 characters to 9, 9 to 5, and 5 to 2, where 2
 * is the top level.
 */
using System.Collections.Generic;
using System.Linq;

namespace jp.go.ixromex.Tools
{
    class KeycodeUtil
    {
        /// <summary>
        /// 上位のキーコードを返却する。
        /// 都道府県コード->null
        /// 市区町村コード->都道府県コード
        /// 町字コード->市区町村コード
        /// 街区コード->町字コード
        /// 番地コード->町字コード
        /// </summary>
        /// <param name="keycode"></param>
        /// <returns></returns>
        public static string getParent(string keycode)
        {
            // Only the length is checked, not the characters. Any other length, including the
            // 2-character top level, yields null, and a null keycode throws.
            switch (keycode.Length)
            {
                case 5:
                    return keycode.Substring(0, 2);
                case 9:
                    return keycode.Substring(0, 5);
                case 11:
                    return keycode.Substring(0, 9);
                default:
                    return null;
            }
        }
        /// <summary>
        /// 上位のキーコードのListを返却する。
        /// 都道府県コード->なし
        /// 市区町村コード-> [都道府県コード]
        /// 町字コード-> [市区町村コード,都道府県コード]
        /// 街区コード-> [町字コード,市区町村コード,都道府県コード]
        /// 番地コード-> [町字コード,市区町村コード,都道府県コード]
        /// </summary>
        /// <param name="keycode"></param>
        /// <returns></returns>
        public static string[] getParents(string keycode)
        {
            List<string> ret = new List<string>();

            string p = null;
            // Loops until getParent returns null, collecting the nearest parent first. An
            // 11-character code gives its first 9, 5 and 2 characters; an unlisted length gives an
            // empty array.
            while ((p = getParent(keycode)) != null){
                ret.Add(p);
                keycode = p;
            }

            return ret.ToArray();
        }
    }
}
