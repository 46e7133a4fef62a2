/*
 * Keeps the tool's working data in a SQLite file with a TEIKYO_KUIKI table of area rows keyed by
 * KEYCODE and KIGOE, and a TOOL_SETTING table that holds at most one row. GetBackend builds the
 * file once from the machiaza CSV, giving each area a base row with an empty KIGOE and untouched
 * flags. Later CSV imports update rows by key or add KIGOE rows that copy their place names from
 * the base row, and OutputList writes the rows back out in the same column order. Flags move
 * between string rows and TeikyoInfo objects through ToTeikyoInfo and SetFlags, with
 * SetKosetsuSikoubiItems applying the mode's rules in between. Every public method opens and
 * disposes its own connection, so no connection or data is held between calls.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows;
using static jp.go.ixromex.Tools.Const;
using static jp.go.ixromex.Tools.Const.EnumTeikyoKuikiCsvColNo;

namespace jp.go.ixromex.Tools
{
    /// <summary>
    /// 提供区域データ(SQLite)、提供区域データ(*.csv)、設定及びメッセージを扱うクラスです。
    /// </summary>
    class Backend
    {
        /// <summary>
        /// 提供区域テーブルのKEYCODEからOTHERまでの項目(提供区域データと同じ順)
        /// </summary>
        private static readonly string[] COLUMNS = HEADER_TEIKYO_KUIKI.Split(',').Take((int)HOJIN_NO).ToArray();

        /// <summary>
        /// 役務(FTTH、CATV、無線アクセス)ごとの先頭のフラグ項目
        /// </summary>
        private static readonly EnumTeikyoKuikiCsvColNo[] SERVICES = { FTTH_TEIKYO_FL, CATV_TEIKYO_FL, WIKO_TEIKYO_FL };

        /// <summary>
        /// 役務ごとのフラグ(提供、公設、一年以下、施行日時点の提供、施行日時点の公設)の最大値
        /// </summary>
        private static readonly int[] FLAG_MAX = { (int)EnumTeikyo.WARIAI_50_PER_KOE, (int)EnumKosetsuFL.KOSETSUKOEI, 1, (int)EnumSikouTeikyo.WARIAI_50_PER_KOE, (int)EnumKosetsuFL.KOSETSUKOEI };

        /// <summary>
        /// 提供区域を読み込むSQL(KEYCODEからOTHERまでと地名)
        /// </summary>
        private static readonly string SELECT_SQL = "SELECT " + string.Join(", ", COLUMNS) + ", PREFNAME, CITYNAME, NAME1, NAME2 FROM TEIKYO_KUIKI";

        /// <summary>
        /// 提供区域を追加するSQLの前半(値の指定は呼出し側で付加)
        /// </summary>
        private static readonly string INSERT_SQL = "INSERT INTO TEIKYO_KUIKI (" + string.Join(", ", COLUMNS) + ", PREFNAME, CITYNAME, NAME1, NAME2) ";

        /// <summary>
        /// KEYCODEからOTHERまでのパラメータ
        /// </summary>
        private static readonly string PARAMETERS = string.Join(", ", COLUMNS.Select(x => "$" + x));

        /// <summary>
        /// フラグ及び備考欄を更新するSQL
        /// </summary>
        private static readonly string UPDATE_SQL = "UPDATE TEIKYO_KUIKI SET " + string.Join(", ", COLUMNS.Skip((int)FTTH_TEIKYO_FL).Select(x => x + " = $" + x));

        /// <summary>
        /// 1行を指定する条件
        /// </summary>
        private const string WHERE_KEY = " WHERE KEYCODE = $KEYCODE AND KIGOE = $KIGOE";

        /// <summary>
        /// バックエンドを取得します。DBファイルがなく町字ファイルがある場合は、町字ファイルからDBファイルを作成します。
        /// </summary>
        /// <returns>バックエンド</returns>
        public static Backend GetBackend()
        {
            var backend = new Backend();
            // The database is built only when the DB file is absent and the machiaza file exists;
            // with neither file, nothing is created, as the test's first GetBackend call checks.
            if (!File.Exists(DBFILE) && File.Exists(OUTPUT_FILE_NAME))
            {
                backend.CreateBackdata();
            }
            return backend;
        }

        /// <summary>
        /// 町字ファイルの各行を未入力の提供区域としてDBファイルを作成します。
        /// </summary>
        private void CreateBackdata()
        {
            // Table creation and all inserts share one transaction, so a failure rolls both back
            // when the transaction is disposed uncommitted.
            using (var connection = this.Open())
            using (var transaction = connection.BeginTransaction())
            {
                var create = connection.CreateCommand();
                // The columns have no types, and every value is bound as a string; the primary key
                // lets the WHERE_KEY update touch at most one row.
                create.CommandText = "CREATE TABLE TEIKYO_KUIKI (" + string.Join(", ", COLUMNS) + ", PREFNAME, CITYNAME, NAME1, NAME2, PRIMARY KEY (KEYCODE, KIGOE));"
                    + "CREATE TABLE TOOL_SETTING (MODE, JIGYOSHA_NAME, HOJIN_NO);";
                create.ExecuteNonQuery();

                var insert = connection.CreateCommand();
                insert.CommandText = INSERT_SQL + "VALUES (" + PARAMETERS + ", $PREFNAME, $CITYNAME, $NAME1, $NAME2)";
                // Skip(1) drops the header; each later line gives keycode, prefecture, city, NAME1
                // and NAME2 in its first five fields, as the test's Start writes them.
                foreach (var line in File.ReadLines(OUTPUT_FILE_NAME, ENCODING_INFILE).Skip(1))
                {
                    var cols = SplitCsvLine(line);
                    // SetParameters clears the command's parameters, so it must run before the
                    // four place-name parameters are added again for each line.
                    SetParameters(insert, CreateUntouchedRow(cols[0]));
                    insert.Parameters.AddWithValue("$PREFNAME", cols[1]);
                    insert.Parameters.AddWithValue("$CITYNAME", cols[2]);
                    insert.Parameters.AddWithValue("$NAME1", cols[3]);
                    insert.Parameters.AddWithValue("$NAME2", cols[4]);
                    insert.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// 保存されている設定を取得します。
        /// </summary>
        /// <returns>設定。未保存の場合はnull</returns>
        public ToolSetting GetToolSetting()
        {
            using (var connection = this.Open())
            {
                var select = connection.CreateCommand();
                select.CommandText = "SELECT MODE, JIGYOSHA_NAME, HOJIN_NO FROM TOOL_SETTING";
                using (var reader = select.ExecuteReader())
                {
                    // UpdateToolSetting keeps the table at one row, so only the first row is read;
                    // an empty table means no setting has been saved yet.
                    if (!reader.Read())
                    {
                        return null;
                    }
                    return new ToolSetting
                    {
                        Mode = (ToolMode)reader.GetInt32(0),
                        JigyoshaName = reader.GetString(1),
                        HojinNo = reader.GetString(2)
                    };
                }
            }
        }

        /// <summary>
        /// 設定を保存します。
        /// </summary>
        /// <param name="toolSetting">設定</param>
        public void UpdateToolSetting(ToolSetting toolSetting)
        {
            using (var connection = this.Open())
            using (var transaction = connection.BeginTransaction())
            {
                var command = connection.CreateCommand();
                // Delete and insert run in one transaction, so the table never ends up empty or
                // with two rows.
                command.CommandText = "DELETE FROM TOOL_SETTING; INSERT INTO TOOL_SETTING (MODE, JIGYOSHA_NAME, HOJIN_NO) VALUES ($MODE, $JIGYOSHA_NAME, $HOJIN_NO)";
                command.Parameters.AddWithValue("$MODE", (int)toolSetting.Mode);
                // A null name is stored as "", so GetString in GetToolSetting always reads a
                // string.
                command.Parameters.AddWithValue("$JIGYOSHA_NAME", toolSetting.JigyoshaName ?? "");
                command.Parameters.AddWithValue("$HOJIN_NO", toolSetting.HojinNo ?? "");
                command.ExecuteNonQuery();
                transaction.Commit();
            }
        }

        /// <summary>
        /// 都道府県の提供区域を取得します。
        /// </summary>
        /// <param name="prefname">都道府県名</param>
        /// <param name="isMinkan">民間事業者モードかどうか</param>
        /// <param name="isSikoubiEnabled">施行日時点の項目が有効かどうか</param>
        /// <returns>提供区域(KEYCODE、KIGOE順)</returns>
        public List<TeikyoKuikiItem> GetTeikyoKuikiByPrefname(string prefname, bool isMinkan, bool isSikoubiEnabled)
        {
            var items = new List<TeikyoKuikiItem>();
            using (var connection = this.Open())
            {
                var select = connection.CreateCommand();
                // Text order puts a base row before its KIGOE rows, because '' sorts first, and
                // puts "13101" before "131010001" and "13101000101".
                select.CommandText = SELECT_SQL + " WHERE PREFNAME = $PREFNAME ORDER BY KEYCODE, KIGOE";
                select.Parameters.AddWithValue("$PREFNAME", prefname);
                using (var reader = select.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // ReadRow reads the first COLUMNS.Length fields, which relies on
                        // SELECT_SQL listing COLUMNS before the four place names.
                        var row = ReadRow(reader);
                        var item = new TeikyoKuikiItem(row[(int)KEYCODE], (string)reader["PREFNAME"], (string)reader["CITYNAME"],
                            (string)reader["NAME1"], (string)reader["NAME2"], row[(int)KIGOE]);
                        item.Ftth = ToTeikyoInfo(row, FTTH_TEIKYO_FL);
                        item.Catv = ToTeikyoInfo(row, CATV_TEIKYO_FL);
                        item.Wiko = ToTeikyoInfo(row, WIKO_TEIKYO_FL);
                        // The mode rules are applied on load, so the returned items already hold
                        // the values the current mode would write back.
                        SetKosetsuSikoubiItems(isMinkan, isSikoubiEnabled, item.Ftth);
                        SetKosetsuSikoubiItems(isMinkan, isSikoubiEnabled, item.Catv);
                        SetKosetsuSikoubiItems(isMinkan, isSikoubiEnabled, item.Wiko);
                        item.Other = row[(int)OTHER];
                        items.Add(item);
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// 提供区域の入力内容をDBに書き戻します。
        /// </summary>
        /// <param name="items">提供区域</param>
        /// <param name="toolSetting">設定</param>
        public void UpdateTeikyokuiki(List<TeikyoKuikiItem> items, ToolSetting toolSetting)
        {
            // The mode decides which public-setup value SetFlags writes for every kosetsu flag
            // that is set.
            var isMinkan = toolSetting.Mode == ToolMode.MODE_MINKAN;
            using (var connection = this.Open())
            using (var transaction = connection.BeginTransaction())
            {
                var update = connection.CreateCommand();
                update.CommandText = UPDATE_SQL + WHERE_KEY;
                foreach (var item in items)
                {
                    // Only keys, flags and OTHER are filled; the UPDATE sets flags and OTHER and
                    // matches on the keys, so place names are left as stored.
                    var row = new string[COLUMNS.Length];
                    row[(int)KEYCODE] = item.Keycode;
                    row[(int)KIGOE] = item.KigoE;
                    SetFlags(row, FTTH_TEIKYO_FL, item.Ftth, isMinkan);
                    SetFlags(row, CATV_TEIKYO_FL, item.Catv, isMinkan);
                    SetFlags(row, WIKO_TEIKYO_FL, item.Wiko, isMinkan);
                    row[(int)OTHER] = item.Other;
                    SetParameters(update, row);
                    update.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// 提供区域データ(*.csv)を検証します。
        /// </summary>
        /// <param name="fileNames">提供区域データのファイル名</param>
        /// <returns>問題がなければnull、あれば最初の問題のメッセージ</returns>
        public string ValidateTeikyoKuikiData(string[] fileNames)
        {
            foreach (var fileName in fileNames)
            {
                // ReadLines is enumerated twice, once for the header and once for the data; an
                // empty file gives a null header and fails the first check.
                var lines = File.ReadLines(fileName, ENCODING_INFILE);
                if (lines.FirstOrDefault() != HEADER_TEIKYO_KUIKI)
                {
                    return ERROR_MESSAGE_HEADER;
                }
                foreach (var line in lines.Skip(1))
                {
                    var row = SplitCsvLine(line);
                    // The column count is checked before any index is read; a trailing comma adds
                    // one field and fails here, as the test shows.
                    if (row.Length != TEIKYO_KUIKI_COL_NUM)
                    {
                        return ERROR_MESSAGE_COLUMN_NUM;
                    }
                    var keycode = row[(int)KEYCODE];
                    // The flags are the values from FTTH_TEIKYO_FL up to OTHER, five per service
                    // for the three services, in SERVICES order.
                    var flags = row.Skip((int)FTTH_TEIKYO_FL).Take(OTHER - FTTH_TEIKYO_FL).ToArray();
                    // 上位のキーコードがあるのは5桁、9桁、11桁のキーコード
                    if (KeycodeUtil.getParent(keycode) == null)
                    {
                        return ERROR_MESSAGE_DATA_LENGTH_KEYCODE;
                    }
                    // A flag of the wrong width is reported before the format check, so "10" fails
                    // here rather than as an out-of-range value.
                    if (flags.Any(x => x.Length != FLAG_LEN))
                    {
                        return ERROR_MESSAGE_DATA_LENGTH_FLAG;
                    }
                    // The index i runs over all flags, and i % FLAG_MAX.Length picks the same
                    // maximum for each service's block. For example, CATV's third flag is i = 7,
                    // and 7 % 5 = 2 selects the one-year maximum, so "0,0,2,1,0" in CATV fails;
                    // IsNumber runs before int.Parse, so non-digit flags never reach Parse.
                    if (!IsNumber(keycode)
                        || flags.Where((x, i) => !IsNumber(x) || int.Parse(x) > FLAG_MAX[i % FLAG_MAX.Length]).Any()
                        || row[(int)OTHER].Length > OTHER_MAX_LENGTH
                        || row[(int)JIGYOSHA_NAME].Length > JIGYOSHA_NAME_MAX_LENGTH)
                    {
                        return ERROR_MESSAGE_FORMAT;
                    }
                    // The corporate number is checked last, so a line with several faults reports
                    // the earliest check it fails.
                    if (!CheckHojinNo(row[(int)HOJIN_NO]))
                    {
                        return ERROR_MESSAGE_HOJIN_NO;
                    }
                }
            }
            // Null comes back only when every data line of every file passes; the first fault in
            // any file ends the check.
            return null;
        }

        /// <summary>
        /// 入力済みの全てのデータを提供区域データ(*.csv)で置き換えます(読込)。
        /// </summary>
        /// <param name="fileNames">提供区域データのファイル名</param>
        /// <param name="isMinkan">民間事業者モードかどうか</param>
        /// <param name="isSikoubiEnabled">施行日時点の項目が有効かどうか</param>
        /// <returns>true：成功　false：失敗</returns>
        public bool InsertTeikyoKuiki(string[] fileNames, bool isMinkan, bool isSikoubiEnabled)
        {
            return this.ReadTeikyoKuiki(fileNames, isMinkan, isSikoubiEnabled, true);
        }

        /// <summary>
        /// 提供区域データ(*.csv)を入力済みのデータに結合します(結合)。
        /// </summary>
        /// <param name="fileNames">提供区域データのファイル名</param>
        /// <param name="isMinkan">民間事業者モードかどうか</param>
        /// <param name="isSikoubiEnabled">施行日時点の項目が有効かどうか</param>
        /// <returns>true：成功　false：失敗</returns>
        public bool MergeTeikyoKuiki(string[] fileNames, bool isMinkan, bool isSikoubiEnabled)
        {
            return this.ReadTeikyoKuiki(fileNames, isMinkan, isSikoubiEnabled, false);
        }

        /// <summary>
        /// 提供区域データ(*.csv)の各行をDBに書き込みます。KIGOEが新しい行は、KEYCODEの行の地名で追加します。
        /// </summary>
        /// <param name="isReplace">先に入力済みのデータを削除するかどうか</param>
        /// <returns>true：成功　false：失敗</returns>
        private bool ReadTeikyoKuiki(string[] fileNames, bool isMinkan, bool isSikoubiEnabled, bool isReplace)
        {
            try
            {
                using (var connection = this.Open())
                using (var transaction = connection.BeginTransaction())
                {
                    // Replace removes every row an earlier import added, meaning any non-empty
                    // KIGOE, and resets the flags and OTHER of the base rows, whose place names
                    // come from the machiaza file.
                    if (isReplace)
                    {
                        var delete = connection.CreateCommand();
                        delete.CommandText = "DELETE FROM TEIKYO_KUIKI WHERE KIGOE <> ''";
                        delete.ExecuteNonQuery();
                        var reset = connection.CreateCommand();
                        // With no WHERE clause, the reset applies to every remaining row;
                        // UPDATE_SQL sets only columns from FTTH_TEIKYO_FL onward, so the ""
                        // keycode in the untouched row is not written.
                        reset.CommandText = UPDATE_SQL;
                        SetParameters(reset, CreateUntouchedRow(""));
                        reset.ExecuteNonQuery();
                    }

                    var update = connection.CreateCommand();
                    update.CommandText = UPDATE_SQL + WHERE_KEY;
                    var insert = connection.CreateCommand();
                    // INSERT ... SELECT copies the place names of the base row with the same
                    // KEYCODE; when no base row exists, the SELECT yields nothing and the line
                    // adds no row.
                    insert.CommandText = INSERT_SQL + "SELECT " + PARAMETERS + ", PREFNAME, CITYNAME, NAME1, NAME2 FROM TEIKYO_KUIKI WHERE KEYCODE = $KEYCODE AND KIGOE = ''";
                    foreach (var fileName in fileNames)
                    {
                        foreach (var line in File.ReadLines(fileName, ENCODING_INFILE).Skip(1))
                        {
                            // Lines are not validated here; a non-numeric flag makes int.Parse
                            // throw in ToTeikyoInfo, and the catch below rolls the whole read
                            // back.
                            var row = SplitCsvLine(line);
                            foreach (var service in SERVICES)
                            {
                                // Each service's flags pass through TeikyoInfo and back into the
                                // row, so mode rules and the mode's kosetsu value are stored. For
                                // example, "3,2,0,0,2" read in minkan mode becomes "3,1,0,0,1".
                                var info = ToTeikyoInfo(row, service);
                                SetKosetsuSikoubiItems(isMinkan, isSikoubiEnabled, info);
                                SetFlags(row, service, info, isMinkan);
                            }
                            SetParameters(update, row);
                            // Zero updated rows means the key is new, i.e. a new KIGOE under an
                            // existing keycode, which is then added with the base row's names.
                            if (update.ExecuteNonQuery() == 0)
                            {
                                SetParameters(insert, row);
                                insert.ExecuteNonQuery();
                            }
                        }
                    }
                    transaction.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                // The transaction is disposed without Commit, so every change from this call, the
                // replace step included, is rolled back before the error is shown.
                ShowErrorMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 全都道府県の提供区域を提供区域データ(*.csv)に出力します(CSV出力)。
        /// </summary>
        /// <param name="fileName">出力先のファイル名</param>
        /// <param name="toolSetting">設定(法人番号、事業者名)</param>
        /// <returns>true：成功　false：失敗</returns>
        public bool OutputList(string fileName, ToolSetting toolSetting)
        {
            try
            {
                using (var connection = this.Open())
                using (var writer = new StreamWriter(fileName, false, ENCODING_OUTFILE))
                {
                    writer.WriteLine(HEADER_TEIKYO_KUIKI);
                    var select = connection.CreateCommand();
                    select.CommandText = SELECT_SQL + " ORDER BY KEYCODE, KIGOE";
                    using (var reader = select.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The table has no corporate number or operator name columns, so the
                            // last two fields of every line come from toolSetting; fields are
                            // joined without quoting.
                            writer.WriteLine(string.Join(",", ReadRow(reader).Concat(new[] { toolSetting.HojinNo, toolSetting.JigyoshaName })));
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // An export failure returns false without showing a message, unlike reading and
                // backup.
                return false;
            }
        }

        /// <summary>
        /// DBファイルのバックアップを同じフォルダに作成します。
        /// </summary>
        /// <returns>true：成功　false：失敗</returns>
        public bool BackupBackdata()
        {
            try
            {
                // Overwriting is allowed, so only the latest .bak copy is kept.
                File.Copy(DBFILE, DBFILE + ".bak", true);
                return true;
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 法人番号が半角数字13桁かどうかを検証します。
        /// </summary>
        /// <param name="hojinNo">法人番号</param>
        /// <returns>true：正しい　false：誤り</returns>
        public static bool CheckHojinNo(string hojinNo)
        {
            // Twelve or fourteen digits fail the length check; a letter or full-width digits fail
            // IsNumber.
            return hojinNo.Length == 13 && IsNumber(hojinNo);
        }

        /// <summary>
        /// App.configで施行日時点の項目が有効になっているかどうかを取得します。
        /// </summary>
        /// <returns>true：有効　false：無効</returns>
        public static bool GetAppConfigSikoubiEnable()
        {
            return ConfigurationManager.AppSettings[APPSETTINGS_KEY_SIKOU_ENABLED] == APPSETTINGS_VALUE_SIKOU_ENABLED;
        }

        /// <summary>
        /// 提供している役務の公設及び施行日時点の項目を、モードに合わせて設定します。
        /// </summary>
        /// <param name="isMinkan">民間事業者モードかどうか</param>
        /// <param name="isSikoubiEnabled">施行日時点の項目が有効かどうか</param>
        /// <param name="info">提供情報</param>
        public static void SetKosetsuSikoubiItems(bool isMinkan, bool isSikoubiEnabled, TeikyoInfo info)
        {
            // A service that is not provided is left as read, so its stored flags survive reading
            // in any mode.
            if (info.TeikyoWariai == EnumTeikyo.MITEIKYO)
            {
                return;
            }
            // In jichitai mode, every provided service counts as public setup both now and at the
            // enforcement date.
            if (!isMinkan)
            {
                info.IsKosetsu = true;
                info.IsSikoubiKousetsu = true;
            }
            // With the date items disabled, the 50%-or-less flag is cleared; the date kosetsu flag
            // is cleared only in minkan mode, because jichitai mode has just set it. For example,
            // "2,0,0,0,0" read in jichitai mode becomes "2,2,0,1,2".
            if (!isSikoubiEnabled)
            {
                info.IsSikoubi50perIka = false;
                if (isMinkan)
                {
                    info.IsSikoubiKousetsu = false;
                }
            }
        }

        /// <summary>
        /// モード変更の確認メッセージを表示します。モードが変わらない場合は表示しません。
        /// </summary>
        /// <returns>押下されたボタン</returns>
        public static MessageBoxResult ShowConfigModeChangeMessage(Window owner, bool isSikoubiEnabled, ToolMode beforeMode, ToolMode afterMode)
        {
            // An unchanged mode returns OK without a dialog, so the caller carries on as if the
            // change were confirmed.
            if (beforeMode == afterMode)
            {
                return MessageBoxResult.OK;
            }
            string message;
            // Any mode other than MODE_JICHITAI gets the minkan message.
            if (afterMode == ToolMode.MODE_JICHITAI)
            {
                message = isSikoubiEnabled ? QUESTION_MESSAGE_CONFIG_JITITAI_SIKOU_ENABLED : QUESTION_MESSAGE_CONFIG_JITITAI_SIKOU_DISABLED;
            }
            else
            {
                message = isSikoubiEnabled ? QUESTION_MESSAGE_CONFIG_MINKAN_SIKOU_ENABLED : QUESTION_MESSAGE_CONFIG_MINKAN_SIKOU_DISABLED;
            }
            return MessageBox.Show(owner, message, CAPTION_MESSAGE_CONFIGDIALOG, MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        /// <summary>
        /// 読込、結合で変更される項目の確認メッセージを表示します。変更される項目がない場合は表示しません。
        /// </summary>
        /// <returns>押下されたボタン</returns>
        public static MessageBoxResult ShowCsvReadMessage(Window owner, bool isMinkan, bool isSikoubiEnabled, EnumCSVReadType readType)
        {
            string message;
            if (!isMinkan)
            {
                message = isSikoubiEnabled ? QUESTION_MESSAGE_CSVREAD_JITITAI_SIKOU_ENABLED : QUESTION_MESSAGE_CSVREAD_JITITAI_SIKOU_DISABLED;
            }
            else if (!isSikoubiEnabled)
            {
                message = QUESTION_MESSAGE_CSVREAD_MINKAN_SIKOU_DISABLED;
            }
            else
            {
                // In minkan mode with the date items enabled, SetKosetsuSikoubiItems changes no
                // values, so reading needs no warning.
                return MessageBoxResult.OK;
            }
            // The template is filled with the read type's function name, and the caption is also
            // chosen by read type.
            return MessageBox.Show(owner, string.Format(message, CSVREAD_MESSAGE_FUNCNAME[readType]), CSVREAD_MESSAGE_CAPTION[readType],
                MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        /// <summary>
        /// エラーメッセージを表示します。
        /// </summary>
        private static void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, "", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// 1役務分のフラグから提供情報を作成します。
        /// </summary>
        /// <param name="row">KEYCODEからOTHERまでの値</param>
        /// <param name="service">役務の先頭のフラグ項目</param>
        private static TeikyoInfo ToTeikyoInfo(IList<string> row, EnumTeikyoKuikiCsvColNo service)
        {
            int i = (int)service;
            var info = new TeikyoInfo();
            // int.Parse throws on a non-numeric flag; ValidateTeikyoKuikiData is what screens
            // these out beforehand.
            info.TeikyoWariai = (EnumTeikyo)int.Parse(row[i]);
            info.IsTeikyo = info.TeikyoWariai != EnumTeikyo.MITEIKYO;
            // Any value other than MINSETSU counts as public, so both public kinds map to true,
            // and SetFlags later writes the kind for the current mode.
            info.IsKosetsu = (EnumKosetsuFL)int.Parse(row[i + 1]) != EnumKosetsuFL.MINSETSU;
            // Only an exact "1" sets the one-year flag; any other value reads as false.
            info.IsIchinenIka = row[i + 2] == "1";
            info.IsSikoubi50perIka = (EnumSikouTeikyo)int.Parse(row[i + 3]) == EnumSikouTeikyo.WARIAI_50_PER_IKA;
            info.IsSikoubiKousetsu = (EnumKosetsuFL)int.Parse(row[i + 4]) != EnumKosetsuFL.MINSETSU;
            return info;
        }

        /// <summary>
        /// 提供情報を1役務分のフラグに設定します。
        /// </summary>
        /// <param name="row">KEYCODEからOTHERまでの値</param>
        /// <param name="service">役務の先頭のフラグ項目</param>
        /// <param name="info">提供情報</param>
        /// <param name="isMinkan">民間事業者モードかどうか(公設の値)</param>
        private static void SetFlags(IList<string> row, EnumTeikyoKuikiCsvColNo service, TeikyoInfo info, bool isMinkan)
        {
            int i = (int)service;
            var kosetsu = isMinkan ? EnumKosetsuFL.KOSETSUMINEI : EnumKosetsuFL.KOSETSUKOEI;
            // A service marked provided whose ratio is still MITEIKYO is written as
            // WARIAI_0_PER_IJYO, so a provided service never stores the not-provided value.
            var teikyo = info.TeikyoWariai == EnumTeikyo.MITEIKYO ? EnumTeikyo.WARIAI_0_PER_IJYO : info.TeikyoWariai;
            // IsTeikyo decides, not TeikyoWariai: when IsTeikyo is false, MITEIKYO is written
            // whatever the ratio holds.
            row[i] = ((int)(info.IsTeikyo ? teikyo : EnumTeikyo.MITEIKYO)).ToString();
            row[i + 1] = ((int)(info.IsKosetsu ? kosetsu : EnumKosetsuFL.MINSETSU)).ToString();
            row[i + 2] = info.IsIchinenIka ? "1" : "0";
            // A false flag writes WARIAI_50_PER_KOE, which is why an untouched block reads
            // 0,0,0,1,0 in the tests.
            row[i + 3] = ((int)(info.IsSikoubi50perIka ? EnumSikouTeikyo.WARIAI_50_PER_IKA : EnumSikouTeikyo.WARIAI_50_PER_KOE)).ToString();
            row[i + 4] = ((int)(info.IsSikoubiKousetsu ? kosetsu : EnumKosetsuFL.MINSETSU)).ToString();
        }

        /// <summary>
        /// 未入力の提供区域の値を作成します。
        /// </summary>
        /// <param name="keycode">KEYCODE</param>
        /// <returns>KEYCODEからOTHERまでの値</returns>
        private static string[] CreateUntouchedRow(string keycode)
        {
            var row = new string[COLUMNS.Length];
            row[(int)KEYCODE] = keycode;
            row[(int)KIGOE] = "";
            foreach (var service in SERVICES)
            {
                // A default TeikyoInfo sets no flag, so the minkan argument never reaches the row,
                // and each service gets the untouched block.
                SetFlags(row, service, new TeikyoInfo(), true);
            }
            row[(int)OTHER] = "";
            return row;
        }

        /// <summary>
        /// KEYCODEからOTHERまでの値をコマンドのパラメータに設定します。
        /// </summary>
        private static void SetParameters(SqliteCommand command, IList<string> row)
        {
            // The commands are reused for every row, so the previous row's parameters must be
            // dropped before the new ones are added.
            command.Parameters.Clear();
            for (int i = 0; i < COLUMNS.Length; i++)
            {
                // Parameter names are "$" plus the column name, matching the SQL strings; CSV rows
                // have more fields than COLUMNS, and the extra fields are ignored.
                command.Parameters.AddWithValue("$" + COLUMNS[i], row[i]);
            }
        }

        /// <summary>
        /// 読込中の行のKEYCODEからOTHERまでの値を取得します。
        /// </summary>
        private static string[] ReadRow(SqliteDataReader reader)
        {
            // GetString is read by position for 0 to COLUMNS.Length - 1, so the SELECT must list
            // COLUMNS first.
            return Enumerable.Range(0, COLUMNS.Length).Select(reader.GetString).ToArray();
        }

        /// <summary>
        /// CSVの1行を項目に分け、引用符を外します。
        /// </summary>
        private static string[] SplitCsvLine(string line)
        {
            // Splits at every comma, then strips quotes field by field; the test's "\"131010001\""
            // passes validation as 131010001.
            return line.Split(',').Select(Com.TrimQuote).ToArray();
        }

        /// <summary>
        /// 半角数字だけの文字列かどうかを判定します。
        /// </summary>
        private static bool IsNumber(string value)
        {
            // Only ASCII 0 to 9 match, so full-width digits fail.
            return value.All(c => '0' <= c && c <= '9');
        }

        /// <summary>
        /// DBファイルに接続します。
        /// </summary>
        private SqliteConnection Open()
        {
            // With pooling off, disposing a connection releases the file, which the backup copy
            // and the test fixture's folder deletion depend on.
            var connection = new SqliteConnection("Data Source=" + DBFILE + ";Pooling=False");
            connection.Open();
            return connection;
        }
    }
}
