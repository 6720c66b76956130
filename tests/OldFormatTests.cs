/*
 * Builds data files in the older formats and checks that Open and Restore bring them to the
 * current form. V3 files are SQLite files without modtime and source. V1 files are gzip-compressed
 * DataSet XML. V2 files are a four-byte header followed by XML with its schema. Converting a V3
 * file adds the missing columns, splits "[…]" serving text out of food names and keeps one ".v3"
 * copy in BackupDir. V1 and V2 go through the V3 step, group and custom-food parents are
 * renumbered, and a failed conversion puts the original bytes back.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Threading;
using DiabetesPilot.Data;
using Xunit;

namespace Backend.Tests
{
    public class OldFormatTests : DataFileSupport
    {
        // A V3 file: the current tables without modtime and source (and, unless asked, ServingDesc).
        private static void MakeV3(string file, string servingDesc, string food)
        {
            // A null servingDesc leaves the ServingDesc column out of Foods and Meals altogether.
            string serving = servingDesc == null ? "" : ", ServingDesc VARCHAR(255)";
            string nutrients = "Calories DOUBLE, FatCal DOUBLE, TotFat DOUBLE, SatFat DOUBLE, Cholesterol DOUBLE, Sodium DOUBLE, Carbs DOUBLE, Fiber DOUBLE, Sugars DOUBLE, Protein DOUBLE, Reserved1 DOUBLE, Reserved2 DOUBLE, Reserved3 DOUBLE, Reserved4 DOUBLE, FoodDesc VARCHAR(254)";
            string flags = "AttribArchive BOOLEAN, AttribDelete BOOLEAN, AttribNew BOOLEAN, AttribPrivate BOOLEAN, AttribUpdate BOOLEAN";
            File.Delete(file);
            // All statements run in one Sql call. The meal's RecID of 1 matches the only record,
            // which AUTOINCREMENT numbers 1 in the new table.
            Sql(file, "CREATE TABLE RecData (RecID INTEGER PRIMARY KEY AUTOINCREMENT, TimeField DATETIME, ValueField DOUBLE, Type VARCHAR(20), Label VARCHAR(50), Note TEXT, CatID SMALLINT, RecPos INTEGER, " + flags + ");"
                + "CREATE TABLE Foods (RecID INTEGER PRIMARY KEY AUTOINCREMENT, ParentCat SMALLINT, ChildCat SMALLINT, NDBID INTEGER, " + nutrients + ", CatID SMALLINT, RecPos INTEGER, " + flags + serving + ");"
                + "CREATE TABLE Categories (CatID SMALLINT PRIMARY KEY, CatName VARCHAR(20), CatChanged BOOLEAN, SortOrder INTEGER);"
                + "CREATE TABLE Meals (RecKey INTEGER PRIMARY KEY AUTOINCREMENT, RecID INTEGER, ParentCat SMALLINT, ChildCat SMALLINT, NDBID INTEGER, " + nutrients + ", Servings DOUBLE" + serving + ");"
                + "CREATE TABLE Preferences (PrefName VARCHAR(50) PRIMARY KEY, PrefVal TEXT);"
                + "INSERT INTO RecData (TimeField, ValueField, Type) VALUES ('2025-04-05 06:07:08', 42, 'Food');"
                + "INSERT INTO Foods (ParentCat, ChildCat, NDBID, FoodDesc" + (servingDesc == null ? "" : ", ServingDesc") + ") VALUES (100, 0, 9003, '" + food + "'" + (servingDesc == null ? "" : ", '" + servingDesc + "'") + ");"
                + "INSERT INTO Meals (RecID, ChildCat, FoodDesc, Servings) VALUES (1, 0, '" + food + "', 1);");
        }

        /// <summary>
        /// Arguments alternate column name and value, so ("CatID", 1, "CatName", "X") sets two
        /// columns of one new row.
        /// </summary>
        private static void AddRow(DataTable table, params object[] namesAndValues)
        {
            DataRow row = table.NewRow();
            for (int i = 0; i < namesAndValues.Length; i += 2)
                row[(string)namesAndValues[i]] = namesAndValues[i + 1];
            table.Rows.Add(row);
        }

        // The content of an old file: two categories, a food record and a reading with every flag
        // set, an old top-level group (ParentCat -101) with a child, a custom food and a meal.
        private static DPDataSetV1 OldData()
        {
            DPDataSetV1 old = new DPDataSetV1();
            AddRow(old.Categories, "CatID", (short)1, "CatName", "Breakfast", "CatChanged", false, "SortOrder", 5);
            AddRow(old.Categories, "CatID", (short)130, "CatName", "Gym", "CatChanged", false, "SortOrder", 2);
            foreach (object[] r in new[] { new object[] { 7, "Food", 45.0 }, new object[] { 8, "BG", 110.0 } })
                AddRow(old.RecData, "RecID", r[0], "Type", r[1], "Value", r[2], "Time", new DateTime(2025, 6, 1, 8, 0, 0), "CatID", (short)1, "RecPos", 0,
                    "AttribArchive", true, "AttribDelete", true, "AttribNew", true, "AttribPrivate", true, "AttribUpdate", true);
            // Cereals is a group whose ChildCat 5 is Oatmeal's parent. Pie's parent 9 matches no
            // group in this data.
            AddRow(old.Foods, "RecID", 1, "FoodDesc", "Cereals", "NDBID", 0, "ParentCat", (short)-101, "ChildCat", (short)5, "CatID", (short)0);
            AddRow(old.Foods, "RecID", 2, "FoodDesc", "Oatmeal", "NDBID", 8120, "ParentCat", (short)5, "ChildCat", (short)0, "CatID", (short)0, "Carbs", 27.0);
            AddRow(old.Foods, "RecID", 3, "FoodDesc", "Pie", "NDBID", 0, "ParentCat", (short)9, "ChildCat", (short)0, "CatID", (short)0, "Carbs", 40.0);
            AddRow(old.Meals, "RecKey", 1, "RecID", 7, "FoodDesc", "Oatmeal", "NDBID", 8120, "ParentCat", (short)5, "ChildCat", (short)0, "Carbs", 27.0, "Servings", 1.0);
            return old;
        }

        private static void WriteV1(string file, DPDataSetV1 data)
        {
            // Disposing the GZipStream also closes the file, finishing the compressed V1 file.
            using (Stream s = new GZipStream(File.Create(file), CompressionMode.Compress))
                data.WriteXml(s);
        }

        private static void WriteV2(string file, DPDataSetV1 data)
        {
            using (FileStream s = File.Create(file))
            {
                // The V2 header comes first, and the XML with schema follows it in the same
                // stream.
                s.Write(new byte[] { 0x00, 0x01, 0x00, 0x00 }, 0, 4);
                data.WriteXml(s, XmlWriteMode.WriteSchema);
            }
        }

        // Only the V1 converter clears the records' sync flags.
        private static void AssertConverted(DPDataStore store, bool flagsCleared)
        {
            DPDataSet data = store.Dataset;
            Assert.Equal(2, data.Categories.Count);
            Assert.True((int)data.Categories.Select("CatName='Gym'")[0]["SortOrder"] < (int)data.Categories.Select("CatName='Breakfast'")[0]["SortOrder"]);
            Assert.Equal(2, data.RecData.Count);
            foreach (DPDataSet.RecDataRow r in data.RecData)
                Assert.Equal(!flagsCleared, r.AttribArchive && r.AttribDelete && r.AttribNew && r.AttribPrivate && r.AttribUpdate);
            Assert.Single(data.RecData.Select("RecID=7 AND Value=45"));
            // The old group ID 5 must move to a new group ID of 30000 or more, and Oatmeal's
            // ParentCat has to follow it.
            short group = ((DPDataSet.FoodsRow)Foods(store, "Cereals")[0]).ChildCat;
            Assert.True(group >= 30000);
            Assert.Equal(group, ((DPDataSet.FoodsRow)Foods(store, "Oatmeal")[0]).ParentCat);
            // Pie's parent 9 had no group, so Pie ends up under "My Custom Foods (old)", a
            // top-level food with ParentCat -1.
            DPDataSet.FoodsRow custom = (DPDataSet.FoodsRow)Foods(store, "My Custom Foods (old)")[0];
            Assert.Equal(-1, custom.ParentCat);
            Assert.Equal(custom.ChildCat, ((DPDataSet.FoodsRow)Foods(store, "Pie")[0]).ParentCat);
            // Banana only comes from the standard food list, so converted files must have the
            // standard foods added.
            Assert.Single(Foods(store, "Banana"));
            // Record keys survive the conversion: the meal still points to record 7.
            Assert.Equal(7, data.Meals[0]["RecID"]);
            Assert.Equal("Oatmeal", data.Meals[0]["FoodDesc"]);
        }

        private static void AssertOpensConvertedWithItsLock(string name, bool flagsCleared)
        {
            DPDataStore store = new DPDataStore();
            // The lock is asked for on the old file. The refused Open on another thread shows it
            // is still held once the conversion is done.
            Assert.True(store.Open(name, false, true));
            Assert.Equal(name, store.ShortName);
            AssertConverted(store, flagsCleared);
            bool opened = true;
            Thread other = new Thread(delegate () { opened = new DPDataStore().Open(name, false, true); });
            other.Start();
            other.Join();
            Assert.False(opened);
            store.ReleaseLock();
            // After the lock is released, a plain reopen shows the same converted content, so the
            // conversion was written to disk.
            AssertConverted(Open(name), flagsCleared);
        }

        [Fact]
        public void V3FileGetsTheV4ColumnsAndServingsSplitOut()
        {
            string name = Fresh("v3");
            MakeV3(PathOf(name), null, "Apple [1 medium]");
            DPDataStore store = Open(name);
            DataRow apple = Foods(store, "Apple")[0];
            Assert.Equal("1 medium", apple["ServingDesc"]);
            Assert.Equal("Apple", store.Dataset.Meals[0]["FoodDesc"]);
            Assert.Equal("1 medium", store.Dataset.Meals[0]["ServingDesc"]);
            store.Close();
            // COUNT only counts non-null values, so this query succeeding with 0 shows that
            // modtime and source now exist but stay empty.
            Assert.Equal(0L, Sql(PathOf(name), "SELECT COUNT(modtime) + COUNT(source) FROM RecData"));
            // Reopening the converted file keeps the split-out serving without converting again.
            Assert.Equal("1 medium", Foods(Open(name), "Apple")[0]["ServingDesc"]);
        }

        [Fact]
        public void ThePreConversionCopyIsMadeOnce()
        {
            string name = Fresh("v3-copy");
            string copy = Path.Combine(DPProperties.BackupDir, name + ".v3");
            MakeV3(PathOf(name), null, "Apple [1 medium]");
            // The first open converts the file and writes the ".v3" copy while the food is still
            // "Apple [1 medium]".
            Open(name).Close();
            MakeV3(PathOf(name), null, "Pear [2]");
            // A second V3 file under the same name converts too (Pear is found), but the copy
            // still holds Apple, so it isn't overwritten.
            Assert.Single(Foods(Open(name), "Pear"));
            Assert.Equal("Apple [1 medium]", Sql(copy, "SELECT FoodDesc FROM Foods"));
        }

        [Fact]
        public void AServingAlreadyThereWinsOverTheBrackets()
        {
            string name = Fresh("v3-serving");
            MakeV3(PathOf(name), "2 slices", "Apple [1 medium]");
            // When ServingDesc already holds "2 slices", that value is kept and the bracket text
            // isn't used.
            Assert.Equal("2 slices", Foods(Open(name), "Apple")[0]["ServingDesc"]);
        }

        [Fact]
        public void V1FileIsConvertedThroughV3ToV4()
        {
            string name = Fresh("v1");
            WriteV1(PathOf(name), OldData());
            AssertOpensConvertedWithItsLock(name, true);
        }

        [Fact]
        public void V2FileIsConvertedThroughV3ToV4()
        {
            string name = Fresh("v2");
            WriteV2(PathOf(name), OldData());
            AssertOpensConvertedWithItsLock(name, false);
        }

        [Fact]
        public void RestoreOfAV1FileConvertsAndReloads()
        {
            string name = Fresh("restore-v1");
            string old = Path.Combine(Path.GetTempPath(), name + ".dpd");
            WriteV1(old, OldData());
            DPDataStore store = Open(name, true);
            store.Restore(old);
            // Restore converts a V1 file and loads the result into the open store, with the sync
            // flags cleared.
            AssertConverted(store, true);
        }

        [Fact]
        public void V1AndV2FilesThatFailToConvertArePutBack()
        {
            string v1 = Fresh("v1-bad");
            // A valid gzip stream whose content isn't XML fails during conversion, not during
            // decompression.
            using (Stream s = new GZipStream(File.Create(PathOf(v1)), CompressionMode.Compress))
                s.Write(new byte[] { 1, 2, 3 }, 0, 3);
            string v2 = Fresh("v2-bad");
            // A correct V2 header followed by one stray byte that isn't XML.
            File.WriteAllBytes(PathOf(v2), new byte[] { 0x00, 0x01, 0x00, 0x00, (byte)'x' });

            foreach (string name in new[] { v1, v2 })
            {
                byte[] before = File.ReadAllBytes(PathOf(name));
                Exception e = Assert.ThrowsAny<Exception>(() => new DPDataStore().Open(name, false, false));
                Assert.Contains("Old file restored without conversion", e.Message);
                // Besides throwing with that message, Open must leave the file byte for byte as it
                // was.
                Assert.Equal(before, File.ReadAllBytes(PathOf(name)));
            }
        }
    }
}
