/*
 * Shared constants for the tool: file and directory names, the expected CSV headers and column
 * count, text encodings, enums for flag values and list kinds, and size limits. It also holds the
 * Japanese error, caption and confirmation texts shown to the user. EnumTeikyoKuikiCsvColNo gives
 * each column of HEADER_TEIKYO_KUIKI its index, so that header, the enum and TEIKYO_KUIKI_COL_NUM
 * must change together. Every member is static or const, so no instance is needed.
 */
using System.Collections.Generic;
using System.Text;

namespace jp.go.ixromex.Tools
{
    public class Const
    {
        //定数部分
        public const string INTERNAL_SQL_DIRECTORY = "SQL";
        public const string DBFILE = "backdata.sqlite3";
        public const int HEADER_LINE_NUM = 5;
        public const string HEADER = "KEYCODE,PREFNAME,CITYNAME,NAME1,NAME2";
        /// <summary>
        /// 提供区域データのヘッダー
        /// </summary>
        public const string HEADER_TEIKYO_KUIKI = "KEYCODE,KIGOE,FTTH_TEIKYO_FL,FTTH_KOSETSU_FL,FTTH_ICHINEN_FL,FTTH_SIKOU_TEIKYO_FL,FTTH_SIKOU_KOSETSU_FL,CATV_TEIKYO_FL,CATV_KOSETSU_FL,CATV_ICHINEN_FL,CATV_SIKOU_TEIKYO_FL,CATV_SIKOU_KOSETSU_FL,WIKO_TEIKYO_FL,WIKO_KOSETSU_FL,WIKO_ICHINEN_FL,WIKO_SIKOU_TEIKYO_FL,WIKO_SIKOU_KOSETSU_FL,OTHER,HOJIN_NO,JIGYOSHA_NAME";
        /// <summary>
        /// 提供区域データの項目数
        /// </summary>
        public const int TEIKYO_KUIKI_COL_NUM = 20;
        public const string OUTPUT_FILE_NAME = "machiaza.dat";
        public const string OUTPUT_FILE_NAME_ORG = "machiaza.dat.org";
        public const string OUTPUT_FILE_NAME_MIC = "machiaza_mic.dat";

        /// <summary>
        /// UTF8Encoding(false) writes no byte order mark. These static readonly fields are set in
        /// textual order, so ENCODING_OUTFILE and ENCODING_INFILE rely on UTF8_WITHOUT_BOM being
        /// declared above them; moved below it, they would read null.
        /// </summary>
        public readonly static System.Text.Encoding UTF8_WITHOUT_BOM = new System.Text.UTF8Encoding(false);
        /// <summary>
        /// Encoding.GetEncoding throws when the runtime knows no encoding by this name. Because
        /// this runs in the static initializer, the failure would surface as a
        /// TypeInitializationException on first use of a static readonly field of Const.
        /// </summary>
        public readonly static System.Text.Encoding SHIFT_JIS = System.Text.Encoding.GetEncoding("Shift_JIS");
        public readonly static System.Text.Encoding ENCODING_OUTFILE = UTF8_WITHOUT_BOM;
        public readonly static System.Text.Encoding ENCODING_INFILE = UTF8_WITHOUT_BOM;
        /// <summary>
        /// ENCODING_INFILE_MIC is the only one of the three file encodings that is not UTF-8
        /// without BOM.
        /// </summary>
        public readonly static System.Text.Encoding ENCODING_INFILE_MIC = SHIFT_JIS;

        /// <summary>
        /// Members take implicit ordinals from 0, here MINSETSU = 0 to KOSETSUKOEI = 2. Inserting
        /// or reordering members in any of these enums changes the numbers of the members after the
        /// change wherever the enums are cast to int.
        /// </summary>
        public enum EnumKosetsuFL
        {
            MINSETSU,
            KOSETSUMINEI,
            KOSETSUKOEI
        }

        public enum EnumSikouTeikyo
        {
            WARIAI_50_PER_IKA,
            WARIAI_50_PER_KOE
        }

        public enum EnumTeikyo
        {
            MITEIKYO,
            WARIAI_0_PER_IJYO,
            WARIAI_10_PER_KOE,
            WARIAI_50_PER_KOE
        }

        /// <summary>
        /// The ordinal of each member is its zero-based position in HEADER_TEIKYO_KUIKI: KEYCODE is
        /// 0, OTHER is 17 and JIGYOSHA_NAME is 19, the last of the TEIKYO_KUIKI_COL_NUM = 20
        /// columns.
        /// </summary>
        public enum EnumTeikyoKuikiCsvColNo
        {
            KEYCODE,
            KIGOE,
            FTTH_TEIKYO_FL,
            FTTH_KOSETSU_FL,
            FTTH_ICHINEN_FL,
            FTTH_SIKOU_TEIKYO_FL,
            FTTH_SIKOU_KOSETSU_FL,
            CATV_TEIKYO_FL,
            CATV_KOSETSU_FL,
            CATV_ICHINEN_FL,
            CATV_SIKOU_TEIKYO_FL,
            CATV_SIKOU_KOSETSU_FL,
            WIKO_TEIKYO_FL,
            WIKO_KOSETSU_FL,
            WIKO_ICHINEN_FL,
            WIKO_SIKOU_TEIKYO_FL,
            WIKO_SIKOU_KOSETSU_FL,
            OTHER,
            HOJIN_NO,
            JIGYOSHA_NAME
        }

        public enum EnumListType
        {
            AKAJI_MACHIAZA, //高度化未整備地域一覧
            DAI2SHU_TEKIKAKU, //第二種公設支援不適格一覧
            KANENDO_HOKOKU //完成度状況報告用一覧
        }

        public enum EnumCSVReadType
        {
            TORIKOMI,
            KETSUGO
        }

        /// <summary>
        /// 備考欄の最大桁数
        /// </summary>
        public const int OTHER_MAX_LENGTH = 100;

        /// <summary>
        /// 事業者名の最大桁数
        /// </summary>
        public const int JIGYOSHA_NAME_MAX_LENGTH = 100;

        /// <summary>
        /// フラッグ項目の文字数
        /// </summary>
        public const int FLAG_LEN = 1;

        /// <summary>
        /// References constants declared further down. This works because const values are inlined
        /// at compile time; a static readonly field declared later would still be null at this
        /// point.
        /// </summary>
        public readonly static Dictionary<EnumCSVReadType, string> CSVREAD_MESSAGE_CAPTION =
            new Dictionary<EnumCSVReadType, string>{
                { EnumCSVReadType.TORIKOMI,CAPTION_MESSAGE_TORIKOMI},
                { EnumCSVReadType.KETSUGO,CAPTION_MESSAGE_KETSUGO}
            };

        /// <summary>
        /// Keyed by the same two read types as the caption table, so a lookup with either enum
        /// value succeeds in both tables.
        /// </summary>
        public readonly static Dictionary<EnumCSVReadType, string> CSVREAD_MESSAGE_FUNCNAME =
            new Dictionary<EnumCSVReadType, string>{
                { EnumCSVReadType.TORIKOMI, "取り込み" },
                { EnumCSVReadType.KETSUGO, "結合"}
            };

        public const string ERROR_MESSAGE_HOJIN_NO = "法人番号は半角数字13桁で入力してください｡";
        public const string ERROR_MESSAGE_HEADER = "ヘッダに問題があります。";
        public const string ERROR_MESSAGE_COLUMN_NUM = "項目数に問題があります。";

        public const string ERROR_MESSAGE_DATA_LENGTH_KEYCODE = "KEYCODEの桁数に問題があります。";
        public const string ERROR_MESSAGE_DATA_LENGTH_FLAG = "フラグ項目の桁数に問題があります。";
        public const string ERROR_MESSAGE_FORMAT = "形式に問題のある項目があります。";

        //DBに送る更新内容のファイル名
        public const string SQL_FILE_UPDATE_BACKDATA = "update_machiaza_shukei.sql";

        public const string CAPTION_MESSAGE_TORIKOMI = "提供区域データ取込";
        /// <summary>
        /// The pieces are joined at compile time into one const string, with bare line feeds as the
        /// separators.
        /// </summary>
        public const string QUESTION_MESSAGE_TORIKOMI = "入力済みの全てのデータが削除され、指定した提供区域データ(*.csv)で" + "\n"
            + "上書きを実施します。" + "\n"
            + "\n" + "処理を実行してよろしいでしょうか？";
        public const string CAPTION_MESSAGE_KETSUGO = "提供区域データ結合";
        public const string QUESTION_MESSAGE_KETSUGO = "指定した提供区域データ(*.csv)を結合します。" + "\n"
            + "\n" + "処理を実行してよろしいでしょうか？";

        /// <summary>
        /// Key and expected value form a pair of exact strings; the value is the text true, not a
        /// bool.
        /// </summary>
        public const string APPSETTINGS_KEY_SIKOU_ENABLED = "SikouEnabled";
        public const string APPSETTINGS_VALUE_SIKOU_ENABLED = "true";

        public const string CAPTION_MESSAGE_CONFIGDIALOG = "設定";
        public const string QUESTION_MESSAGE_CONFIG_JITITAI_SIKOU_ENABLED = "提供している第二号基礎的電気通信役務の公設及び施行日時点での公設が編集不可になり、"
            + "強制的に公設及び施行日時点での公設を「公設」にします。" + "\n" + "\n"
            + "民間事業者から地方自治体に変更してもよろしいでしょうか？";
        public const string QUESTION_MESSAGE_CONFIG_JITITAI_SIKOU_DISABLED = "提供している第二号基礎的電気通信役務の公設が編集不可になり、"
            + "強制的に公設を「公設」にします。" + "\n" + "\n"
            + "民間事業者から地方自治体に変更してもよろしいでしょうか？";
        public const string QUESTION_MESSAGE_CONFIG_MINKAN_SIKOU_ENABLED = "提供している第二号基礎的電気通信役務の公設及び施行日時点での公設が編集可能になります。"
            + "\n" + "これらの公設及び施行日時点での公設は「公設」状態のままとなりますので、"
            + "公設及び施行日時点での公設の見直しをしてください。" + "\n" + "\n"
            + "地方自治体から民間事業者に変更してもよろしいでしょうか？";
        public const string QUESTION_MESSAGE_CONFIG_MINKAN_SIKOU_DISABLED = "提供している第二号基礎的電気通信役務の公設が編集可能になります。"
            + "\n" + "公設は「公設」状態のままとなりますので、公設の見直しをしてください。"
            + "\n" + "\n" + "地方自治体から民間事業者に変更してもよろしいでしょうか？";
        /// <summary>
        /// This text and the next two contain {0} twice as a composite-format slot. They need
        /// string.Format with an argument before display, and that one argument fills both places.
        /// </summary>
        public const string QUESTION_MESSAGE_CSVREAD_JITITAI_SIKOU_ENABLED = "提供している第二号基礎的電気通信役務の公設が「民設」は「公設」に、"
            + "\n" + "提供している第二号基礎的電気通信役務の施行日時点での公設が「民設」は「公設」に変更し取り込みます。"
            + "\n" + "\n" + "本ツールの使用者が地方自治体ではなく民間事業者の場合は設定画面より"
            + "民間事業者に変更してからCSVファイルの{0}を実行してください。"
            + "\n" + "\n" + "CSVファイルの{0}を実行してもよろしいでしょうか？";
        public const string QUESTION_MESSAGE_CSVREAD_JITITAI_SIKOU_DISABLED = "提供している第二号基礎的電気通信役務の公設が「民設」は「公設」に、"
            + "\n" + "提供している第二号基礎的電気通信役務の施行日時点での提供50%以下が「提供が50％以下」は「提供が50％超」に、"
            + "施行日時点での公設が「民設」は「公設」に変更し取り込みます。"
            + "\n" + "\n"
            + "本ツールの使用者が地方自治体ではなく民間事業者の場合は設定画面より"
            + "民間事業者に変更してからCSVファイルの{0}を実行してください。"
            + "\n" + "\n" + "CSVファイルの{0}を実行してもよろしいでしょうか？";
        public const string QUESTION_MESSAGE_CSVREAD_MINKAN_SIKOU_DISABLED = "提供している第二号基礎的電気通信役務の施行日時点での提供50%以下が「提供が50％以下」は「提供が50％超」に、"
            + "施行日時点での公設が「公設」は「民設」に変更し取り込みます。"
            + "\n" + "\n"
            + "本ツールの使用者が民間事業者ではなく地方自治体の場合は設定画面より"
            + "地方自治体に変更してからCSVファイルの{0}を実行してください。"
            + "\n" + "\n" + "CSVファイルの{0}を実行してもよろしいでしょうか？";

        /// <summary>
        /// Two modes with implicit ordinals: MODE_MINKAN = 0 and MODE_JICHITAI = 1.
        /// </summary>
        public enum ToolMode
        {
            MODE_MINKAN,
            MODE_JICHITAI
        }
    }
}
