/*
 * Runs Backend end to end against real files. Each test gets its own temp folder as the current
 * directory; Start writes a four-area machiaza file and builds the database from it, Csv writes
 * import files in the provided-area layout, and Output exports and reads back the result. Tests
 * compare exported lines to check building, import, merge, mode rules, validation, backup and
 * settings.
 */
using Microsoft.Data.Sqlite;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;
using static jp.go.ixromex.Tools.Const;

namespace jp.go.ixromex.Tools.Tests
{
    /// <summary>
    /// Runs Backend as MainWindow calls it, each test in a fresh working folder (one class, so one at a time).
    /// </summary>
    public class BackendTests : IDisposable
    {
        /// <summary>
        /// These are the flags SetFlags writes for an empty TeikyoInfo, the block
        /// CreateUntouchedRow gives each service.
        /// </summary>
        const string UNTOUCHED = "0,0,0,1,0";
        const string HOJIN_NO = "1234567890123";

        readonly string previousFolder = Directory.GetCurrentDirectory();
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static BackendTests()
        {
            // Registers the code-page encodings, which .NET does not provide by default, so the
            // tool's file encodings can be created.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public BackendTests()
        {
            Directory.CreateDirectory(this.folder);
            // Relative file names such as out.csv and the random CSV names resolve into this
            // folder.
            Directory.SetCurrentDirectory(this.folder);
        }

        public void Dispose()
        {
            // The old directory is restored first, since Windows can't delete a process's current
            // directory.
            Directory.SetCurrentDirectory(this.previousFolder);
            Directory.Delete(this.folder, true);
        }

        static Backend Start()
        {
            // The machiaza file holds 5-, 9- and 11-digit codes under 13101 plus a second
            // prefecture, so the database starts with four base rows.
            File.WriteAllLines(OUTPUT_FILE_NAME, new[] {
                HEADER,
                "13101,東京都,千代田区,,",
                "131010001,東京都,千代田区,丸の内一丁目,",
                "13101000101,東京都,千代田区,丸の内一丁目,1番",
                "14100,神奈川県,横浜市,,",
            }, ENCODING_INFILE);
            return Backend.GetBackend();
        }

        static string Line(string keycode, string kigoe, string ftth = UNTOUCHED, string catv = UNTOUCHED, string wiko = UNTOUCHED, string other = "")
        {
            // This gives the full row: keycode, KIGOE, three five-flag blocks, OTHER, corporate
            // number and operator name.
            return string.Join(",", keycode, kigoe, ftth, catv, wiko, other, HOJIN_NO, "事業者");
        }

        static string[] Csv(params string[] lines)
        {
            var fileName = Path.GetRandomFileName() + ".csv";
            // Random names keep several import files in one test from overwriting each other.
            File.WriteAllLines(fileName, new[] { HEADER_TEIKYO_KUIKI }.Concat(lines), ENCODING_OUTFILE);
            return new[] { fileName };
        }

        static string[] Output(Backend backend)
        {
            // This number differs from HOJIN_NO, which shows that the export takes the last two
            // fields from the setting and not from the imported lines.
            var setting = new ToolSetting { HojinNo = "9876543210987", JigyoshaName = "テスト通信" };
            Assert.True(backend.OutputList("out.csv", setting));
            return File.ReadAllLines("out.csv", ENCODING_OUTFILE);
        }

        [Fact]
        public void FirstStartBuildsDatabaseFromMachiazaAndStoresSetting()
        {
            // Neither file exists yet, so no database is created.
            Backend.GetBackend();
            Assert.False(File.Exists(DBFILE));

            var backend = Start();
            Assert.Null(backend.GetToolSetting());
            Assert.Equal(new[] {
                HEADER_TEIKYO_KUIKI,
                "13101,," + string.Join(",", UNTOUCHED, UNTOUCHED, UNTOUCHED) + ",,9876543210987,テスト通信",
            }, Output(backend).Take(2));
            // The export holds the header plus the four base rows.
            Assert.Equal(5, Output(backend).Length);

            backend.UpdateToolSetting(new ToolSetting { Mode = ToolMode.MODE_JICHITAI, JigyoshaName = "テスト通信", HojinNo = HOJIN_NO });
            // A fresh Backend reads the setting from the file, which shows it was stored and not
            // kept in memory.
            var setting = Backend.GetBackend().GetToolSetting();
            Assert.Equal(ToolMode.MODE_JICHITAI, setting.Mode);
            Assert.Equal("テスト通信", setting.JigyoshaName);
            Assert.Equal(HOJIN_NO, setting.HojinNo);
        }

        [Fact]
        public void ValidateTeikyoKuikiDataReportsEachFault()
        {
            var backend = Start();
            // A quoted keycode and the highest accepted flags, 3,2,1,1,2, both pass.
            Assert.Null(backend.ValidateTeikyoKuikiData(Csv(Line("13101", ""), Line("\"131010001\"", "A", "3,2,1,1,2"))));

            var header = Path.GetRandomFileName();
            // The machiaza header is not the provided-area header, so this file fails at its first
            // line.
            File.WriteAllLines(header, new[] { HEADER, Line("13101", "") });
            Assert.Equal(ERROR_MESSAGE_HEADER, backend.ValidateTeikyoKuikiData(new[] { header }));

            var faults = new[] {
                (Line("13101", "") + ",", ERROR_MESSAGE_COLUMN_NUM),
                (Line("131011", ""), ERROR_MESSAGE_DATA_LENGTH_KEYCODE),
                (Line("13101", "", "10,0,0,1,0"), ERROR_MESSAGE_DATA_LENGTH_FLAG),
                (Line("1310A", ""), ERROR_MESSAGE_FORMAT),
                (Line("13101", "", "4,0,0,1,0"), ERROR_MESSAGE_FORMAT),
                (Line("13101", "", UNTOUCHED, "0,0,2,1,0"), ERROR_MESSAGE_FORMAT),
                (Line("13101", "", other: new string('x', OTHER_MAX_LENGTH + 1)), ERROR_MESSAGE_FORMAT),
                (Line("13101", "").Replace("事業者", new string('x', JIGYOSHA_NAME_MAX_LENGTH + 1)), ERROR_MESSAGE_FORMAT),
                (Line("13101", "").Replace(HOJIN_NO, "１２３４５６７８９０１２３"), ERROR_MESSAGE_HOJIN_NO),
            };
            foreach (var (line, message) in faults)
            {
                // A valid line comes first, so each message must come from the faulty second line.
                Assert.Equal(message, backend.ValidateTeikyoKuikiData(Csv(Line("14100", ""), line)));
            }
        }

        [Fact]
        public void InsertReplacesAllDataAndOutputListWritesItBack()
        {
            var backend = Start();
            // The merge adds an X row and sets flags on the 11-digit base row; the following
            // insert removes the first and resets the second.
            Assert.True(backend.MergeTeikyoKuiki(Csv(Line("13101000101", "", "1,1,0,1,0"), Line("131010001", "X", "1,1,0,1,0")), true, true));

            Assert.True(backend.InsertTeikyoKuiki(Csv(Line("13101", "", "3,1,1,0,1", other: "備考"), Line("131010001", "A", UNTOUCHED, "2,0,0,1,0")), true, true));

            var lines = Output(backend);
            Assert.Equal(new[] {
                HEADER_TEIKYO_KUIKI,
                "13101,,3,1,1,0,1,0,0,0,1,0,0,0,0,1,0,備考,9876543210987,テスト通信",
                "131010001,,0,0,0,1,0,0,0,0,1,0,0,0,0,1,0,,9876543210987,テスト通信",
                "131010001,A,0,0,0,1,0,2,0,0,1,0,0,0,0,1,0,,9876543210987,テスト通信",
                "13101000101,,0,0,0,1,0,0,0,0,1,0,0,0,0,1,0,,9876543210987,テスト通信",
                "14100,,0,0,0,1,0,0,0,0,1,0,0,0,0,1,0,,9876543210987,テスト通信",
            }, lines);
            using (var connection = new SqliteConnection("Data Source=" + DBFILE + ";Pooling=False"))
            {
                connection.Open();
                var select = connection.CreateCommand();
                select.CommandText = "SELECT PREFNAME || CITYNAME || NAME1 || NAME2 FROM TEIKYO_KUIKI WHERE KIGOE = 'A'";
                // The A row took its place names from the 131010001 base row.
                Assert.Equal("東京都千代田区丸の内一丁目", select.ExecuteScalar());
            }

            // An export is valid import input, and reading it back reproduces the same lines.
            Assert.Null(backend.ValidateTeikyoKuikiData(new[] { "out.csv" }));
            File.Move("out.csv", "first.csv");
            Assert.True(backend.InsertTeikyoKuiki(new[] { "first.csv" }, true, true));
            Assert.Equal(lines, Output(backend));
        }

        [Fact]
        public void MergeKeepsWhatTheFileDoesNotName()
        {
            var backend = Start();
            Assert.True(backend.MergeTeikyoKuiki(Csv(Line("13101", "", "1,0,0,1,0"), Line("131010001", "A", "1,0,0,1,0")), true, true));
            // The second file names only the 131010001 base row, so the 13101 and A rows keep
            // their flags from the first merge.
            Assert.True(backend.MergeTeikyoKuiki(Csv(Line("131010001", "", UNTOUCHED, UNTOUCHED, "2,1,0,1,0")), true, true));

            Assert.Equal(new[] {
                "13101,,1,0,0,1,0," + UNTOUCHED + "," + UNTOUCHED,
                "131010001,," + UNTOUCHED + "," + UNTOUCHED + ",2,1,0,1,0",
                "131010001,A,1,0,0,1,0," + UNTOUCHED + "," + UNTOUCHED,
            }, Output(backend).Skip(1).Take(3).Select(x => string.Join(",", x.Split(',').Take((int)EnumTeikyoKuikiCsvColNo.OTHER))));
        }

        [Fact]
        public void ReadingAppliesTheModeRules()
        {
            var backend = Start();
            // 地方自治体、施行日時点の項目なし: 提供している役務は公設、施行日時点で50%超になり、未提供の役務は変わらない
            Assert.True(backend.InsertTeikyoKuiki(Csv(Line("13101", "", "2,0,0,0,0", "0,0,1,0,0")), false, false));
            // 民間事業者: 公設は民営の公設として書き込まれる
            Assert.True(backend.MergeTeikyoKuiki(Csv(Line("14100", "", "3,2,0,0,2")), true, true));

            var lines = Output(backend);
            // FTTH "2,0,0,0,0" becomes public now and at the date with the date ratio over 50%,
            // giving 2,2,0,1,2, while CATV is not provided and keeps 0,0,1,0,0.
            Assert.StartsWith("13101,,2,2,0,1,2,0,0,1,0,0," + UNTOUCHED + ",", lines[1]);
            Assert.StartsWith("14100,,3,1,0,0,1,", lines[4]);
        }

        [Fact]
        public void SetKosetsuSikoubiItemsChangesOnlyProvidedServices()
        {
            var miteikyo = new TeikyoInfo { IsSikoubi50perIka = true };
            // A service that is not provided is returned unchanged even in jichitai mode with the
            // date items disabled.
            Backend.SetKosetsuSikoubiItems(false, false, miteikyo);
            Assert.False(miteikyo.IsKosetsu);
            Assert.True(miteikyo.IsSikoubi50perIka);

            var minkan = new TeikyoInfo { IsTeikyo = true, TeikyoWariai = EnumTeikyo.WARIAI_10_PER_KOE, IsKosetsu = true, IsSikoubi50perIka = true, IsSikoubiKousetsu = true };
            Backend.SetKosetsuSikoubiItems(true, true, minkan);
            Assert.True(minkan.IsSikoubi50perIka && minkan.IsSikoubiKousetsu);
            // Switching only the date items off clears both date flags in minkan mode, while the
            // current kosetsu flag stays.
            Backend.SetKosetsuSikoubiItems(true, false, minkan);
            Assert.True(minkan.IsKosetsu);
            Assert.False(minkan.IsSikoubi50perIka || minkan.IsSikoubiKousetsu);
        }

        [Fact]
        public void BackupBackdataCopiesTheDatabase()
        {
            var backend = Start();
            Assert.True(backend.BackupBackdata());
            // Byte equality holds because no pooled connection is left holding the database file.
            Assert.Equal(File.ReadAllBytes(DBFILE), File.ReadAllBytes(DBFILE + ".bak"));
        }

        [Fact]
        public void GetParentsClimbsToThePrefectureCode()
        {
            // InputEventBase checks and unchecks these parent rows when a row is edited.
            Assert.Equal(new[] { "131010001", "13101", "13" }, KeycodeUtil.getParents("13101000101"));
        }

        [Fact]
        public void CheckHojinNoTakesThirteenHalfWidthDigits()
        {
            Assert.True(Backend.CheckHojinNo(HOJIN_NO));
            // Twelve digits, fourteen digits, a letter and full-width digits are each rejected.
            Assert.False(Backend.CheckHojinNo("123456789012"));
            Assert.False(Backend.CheckHojinNo(HOJIN_NO + "4"));
            Assert.False(Backend.CheckHojinNo("123456789012A"));
            Assert.False(Backend.CheckHojinNo("１２３４５６７８９０１２３"));
        }
    }
}
