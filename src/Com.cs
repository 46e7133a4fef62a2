/*
 * Helpers for parsing text lines. TrimComment returns the text after a leading comment marker, or
 * null when the line has no marker. ColToKeycode joins two quoted columns into one key.
 */
using System;
using System.Collections.Generic;

namespace jp.go.ixromex.Tools
{
    class Com
    {
        public static string TrimSlashComment(string str)
        {
            return TrimComment(str, "//");
        }

        public static string TrimSqlComment(string str)
        {
            return TrimComment(str, "--");
        }

        public static string TrimComment(string str,string comment) 
        {
            str = str.Trim();
            if (!str.StartsWith(comment))
            {
                return null;
            }
            // Drops two characters, which is the length of the marker each wrapper passes. For
            // example, "  // foo " trims to "// foo" and ends as "foo".
            str = str.Remove(0, 2);
            str = str.TrimStart();
            return str;
        }

        public static string TrimQuote(string input)
        {
            return input.Trim().Trim('"');
        }

        /// <summary>
        /// KEYCODEを作る
        /// ex) "23108" と"-" => 23108 
        /// </summary>
        /// <param name="col1"></param>
        /// <param name="col2"></param>
        /// <returns></returns>
        public static string ColToKeycode(string col1, string col2)
        {
            // Columns "23108" and "001", quotes included, give 23108001.
            string col2Trim = TrimQuote(col2);
            if (col2Trim == "-") { col2Trim = ""; }
            return TrimQuote(col1) + col2Trim;
        }
    }
}
