/*
 * Exercises DPDataStore against real data files in DPProperties.DataDir, each test starting from a
 * name that Fresh has cleared of earlier runs. Most tests build rows in store.Dataset through the
 * DataFileSupport helpers and call UpdateAll to write them. They then either reopen the file with
 * a new store or query the SQLite file directly with Sql to see what reached disk. Tests that pass
 * true as Open's third argument are the ones that later check the file lock or release it, and a
 * second thread stands in for the other opener.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using DiabetesPilot.Data;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Gets Fresh, Open, Sql and the row builders from DataFileSupport, so every test here works on
    /// files named "test-…".
    /// </summary>
    public class DPDataStoreTests : DataFileSupport
    {
        [Fact]
        public void CreateCopiesTheTemplateEmptied()
        {
            string name = Fresh("create");
            DPDataStore.Create(name);
            DPDataStore.Create("");
            // FileList reports names without the ".dpd" extension, the same form that Create and
            // Open take.
            Assert.Contains(name, DPDataStore.FileList().ToArray());
            Assert.True(DPDataStore.DataFileExists(name));
            Assert.False(File.Exists(DPProperties.DataDir + ".dpd"));

            string other = Fresh("create-open");
            DPDataStore store = new DPDataStore();
            // With createnew true, Open makes the missing file itself instead of throwing the
            // FileNotFoundException seen in the last test.
            Assert.True(store.Open(other, true, true));
            Assert.True(DPDataStore.DataFileExists(other));
            // The four counts are summed, so a single zero proves that all four tables came out of
            // the template empty.
            Assert.Equal(0, store.Dataset.RecData.Count + store.Dataset.Foods.Count + store.Dataset.Categories.Count + store.Dataset.Meals.Count);
            // Sql returns SQLite COUNT results as a long, hence 0L and not 0.
            Assert.Equal(0L, Sql(PathOf(other), "SELECT COUNT(*) FROM Foods"));
            store.Close();
        }

        [Fact]
        public void OpenLoadsTheTablesAndRenumbersCategories()
        {
            // A name with several dots must survive a save and reopen under the same name.
            string name = Fresh("open.with.dots");
            DPDataStore store = Open(name, true);
            // ID 0 keeps sort order 0, while B, A and C get the out-of-step orders 7, 3 and 9.
            // Open is then expected to renumber the non-zero orders from 1 in their old order: 3→1
            // (A), 7→2 (B), 9→3 (C).
            AddCategory(store, 0, "Unfiled", 0);
            AddCategory(store, 128, "B", 7);
            AddCategory(store, 129, "A", 3);
            AddCategory(store, 130, "C", 9);
            int recID = (int)AddRecord(store, "Food", 30, new DateTime(2026, 5, 1, 8, 0, 0))["RecID"];
            store.UpdateAll();
            recID = (int)store.Dataset.RecData[0]["RecID"];
            AddFood(store, "Toast", 0, -1, 0);
            AddMeal(store, recID, "Toast", "1 slice");
            store.UpdateAll();
            store.Close();

            store = new DPDataStore();
            int changes = 0;
            store.DatasetChanged += delegate { changes++; };
            Assert.True(store.Open(name, false, false));
            Assert.Equal(1, changes);
            Assert.Equal(new DateTime(2026, 5, 1, 8, 0, 0), store.Dataset.RecData[0]["Time"]);
            Assert.Equal(30.0, store.Dataset.RecData[0]["Value"]);
            Assert.Equal("Toast", store.Dataset.Foods[0].FoodDesc);
            Assert.Equal(recID, store.Dataset.Meals[0]["RecID"]);
            // The renumbering is checked by name, not by row position, because Select on the
            // filter finds each category wherever it loads.
            Assert.Equal(1, store.Dataset.Categories.Select("CatName='A'")[0]["SortOrder"]);
            Assert.Equal(2, store.Dataset.Categories.Select("CatName='B'")[0]["SortOrder"]);
            Assert.Equal(3, store.Dataset.Categories.Select("CatName='C'")[0]["SortOrder"]);
            Assert.Equal(0, store.Dataset.Categories.Select("CatName='Unfiled'")[0]["SortOrder"]);
        }

        [Fact]
        public void LockHeldByAnotherThreadKeepsTheFileClosed()
        {
            string name = Fresh("lock");
            DPDataStore first = new DPDataStore();
            Assert.True(first.Open(name, true, true));

            // Both flags start true, so the asserts prove that the refused Open returned false and
            // left Loaded false, not that the thread never ran.
            bool opened = true, loaded = true;
            Thread other = new Thread(delegate ()
            {
                DPDataStore second = new DPDataStore();
                opened = second.Open(name, false, true);
                loaded = second.Loaded;
            });
            other.Start();
            other.Join();
            Assert.False(opened);
            Assert.False(loaded);

            // After the first store releases its lock, a fresh store on another thread can open
            // the file. That thread releases its own lock too, so the file isn't left locked for
            // later tests.
            first.ReleaseLock();
            other = new Thread(delegate ()
            {
                DPDataStore second = new DPDataStore();
                opened = second.Open(name, false, true);
                second.ReleaseLock();
            });
            other.Start();
            other.Join();
            Assert.True(opened);
        }

        [Fact]
        public void EditsAreSavedAndReadBack()
        {
            string name = Fresh("save");
            DPDataStore store = Open(name, true);
            DPDataSet.RecDataRow r = AddRecord(store, "BG", 101, new DateTime(2026, 1, 2, 7, 30, 0));
            AddFood(store, "Soup", 0, -1, 0);
            store.UpdateAll();
            // Saving must replace the new row's key with a positive one assigned on write.
            Assert.True((int)r["RecID"] > 0);
            // Edits a row that has already been saved, so the second UpdateAll has to write an
            // update, not an insert.
            r["Value"] = 99.5;
            store.Dataset.Foods[0].FoodDesc = "Tomato soup";
            store.UpdateFoodsTable();
            store.UpdateAll();
            store.Close();

            store = Open(name);
            Assert.Equal(99.5, store.Dataset.RecData[0]["Value"]);
            Assert.Equal("Tomato soup", store.Dataset.Foods[0].FoodDesc);
        }

        [Fact]
        public void TablesAreRefreshedPurgedAndCleaned()
        {
            string name = Fresh("tables");
            DPDataStore store = Open(name, true);
            AddRecord(store, "Food", 40, DateTime.Today);
            store.UpdateAll();
            int food = (int)store.Dataset.RecData[0]["RecID"];
            AddMeal(store, food, "Rice", "");
            // This meal points to a RecID 100 above the only record, so no record matches it.
            // CleanMealsTable should remove it.
            AddMeal(store, food + 100, "Orphan", "");
            AddFood(store, "Rice", 0, -1, 0);
            store.UpdateAll();

            // Writes straight into the file, out of the store's sight. Only RefreshData can bring
            // the in-memory count to 2.
            Sql(PathOf(name), "INSERT INTO RecData (TimeField, ValueField, Type) VALUES ('2026-02-03 04:05:06', 7, 'BG')");
            store.RefreshData();
            Assert.Equal(2, store.Dataset.RecData.Count);

            // Of the two saved meals, only the one whose RecID matches a record is left in the
            // file.
            store.CleanMealsTable();
            Assert.Equal(1L, Sql(PathOf(name), "SELECT COUNT(*) FROM Meals"));

            // PurgeTable empties the in-memory table and its table in the file; both are checked.
            store.PurgeTable(store.Dataset.Meals);
            Assert.Equal(0, store.Dataset.Meals.Count);
            Assert.Equal(0L, Sql(PathOf(name), "SELECT COUNT(*) FROM Meals"));

            // DeleteAll clears RecData and Foods, in memory and on disk.
            store.DeleteAll();
            Assert.Equal(0, store.Dataset.RecData.Count + store.Dataset.Foods.Count);
            Assert.Equal(0L, Sql(PathOf(name), "SELECT COUNT(*) FROM RecData"));
        }

        [Fact]
        public void PreferencesAreStoredWithBuiltInDefaults()
        {
            string name = Fresh("prefs");
            DPDataStore store = new DPDataStore();
            // Before any file is open, GetPref returns null rather than a default.
            Assert.Null(store.GetPref("HighBG"));
            store = Open(name, true);
            // A fresh file answers with built-in defaults: 150 for HighBG, and the file's own
            // short name for ReportName.
            Assert.Equal("150", store.GetPref("HighBG"));
            Assert.Equal(name, store.GetPref("ReportName"));
            store.SetPref("HighBG", "180");
            // Setting an empty value makes GetPref fall back to the built-in default, which gives
            // 70 for LowBG.
            store.SetPref("LowBG", "");
            Assert.Equal("180", store.GetPref("HighBG"));
            Assert.Equal("70", store.GetPref("LowBG"));
            store.SetPref("HighBG", "170");
            // A second SetPref on the same name must update its row, not add another, so exactly
            // one HighBG row exists.
            Assert.Equal(1L, Sql(PathOf(name), "SELECT COUNT(*) FROM Preferences WHERE PrefName='HighBG'"));
            Assert.Equal("170", Open(name).GetPref("HighBG"));
        }

        [Fact]
        public void CategoryIDsAreFoundOrMadeAndSaved()
        {
            string name = Fresh("categories");
            DPDataStore store = Open(name, true);
            AddCategory(store, 0, "Unfiled", 0);
            store.UpdateAll();
            Assert.Equal(0, store.GetIDForCategory("Unfiled"));
            // Although only ID 0 is taken, a new name gets 128: new categories are numbered from
            // 128 upward.
            Assert.Equal(128, store.GetIDForCategory("Lunch"));
            // Reading the new category back from a reopened file shows that GetIDForCategory saves
            // it itself, with CatID stored as a short.
            Assert.Equal((short)128, Open(name).Dataset.Categories.Select("CatName='Lunch'")[0]["CatID"]);
        }

        [Fact]
        public void TheFirstCategoryOfANewFileIsMadeAndSaved()
        {
            string name = Fresh("categories-new");
            DPDataStore store = new DPDataStore();
            Assert.True(store.Open(name, true, true));
            // On a new file, successive new names get 128 and then 129. Asking again for an
            // existing name returns its ID without making another.
            Assert.Equal(128, store.GetIDForCategory("Gym"));
            Assert.Equal(129, store.GetIDForCategory("Lunch"));
            Assert.Equal(128, store.GetIDForCategory("Gym"));
            store.Close();
            // Sorting by SortOrder after reopening shows that both categories were saved in
            // creation order, with orders 1 and 2.
            DataRow[] cats = Open(name).Dataset.Categories.Select("", "SortOrder");
            Assert.Equal(new object[] { "Gym", "Lunch" }, Array.ConvertAll(cats, c => c["CatName"]));
            Assert.Equal(new object[] { 1, 2 }, Array.ConvertAll(cats, c => c["SortOrder"]));
        }

        [Fact]
        public void CategoryIDsUseTheWholeRangeUpTo255AndNoMore()
        {
            string name = Fresh("categories-full");
            DPDataStore store = Open(name, true);
            // Fills 128 through 254, which is 127 categories, so only 255 is left free.
            for (short id = 128; id <= 254; id++)
                AddCategory(store, id, "Cat" + id, id);
            Assert.Equal(255, store.GetIDForCategory("Last"));
            Exception e = Assert.Throws<Exception>(() => store.GetIDForCategory("One too many"));
            Assert.Equal("Unable to find free ID for new category", e.Message);
            Assert.Empty(store.Dataset.Categories.Select("CatID > 255"));
        }

        [Fact]
        public void NewFoodGroupIDsStartAt30000()
        {
            string name = Fresh("groups");
            DPDataStore store = Open(name, true);
            // With no food groups yet, the first new group ID is 30000.
            Assert.Equal(30000, store.GetNewChildCat());
            // A ChildCat of 100 is below 30000 and doesn't move the result.
            AddFood(store, "Group", 0, -1, 100);
            Assert.Equal(30000, store.GetNewChildCat());
            AddFood(store, "Mine", 0, -1, 30004);
            // With 30004 the highest at or above 30000, the next ID is one above it: 30005.
            Assert.Equal(30005, store.GetNewChildCat());
        }

        [Fact]
        public void NearTheTopTheFirstGapAbove30000IsUsed()
        {
            string name = Fresh("groups-gap");
            DPDataStore store = Open(name, true);
            foreach (short id in new short[] { 30001, 30002, 30005, 32766 })
                AddFood(store, "Group " + id, 0, -1, id);
            // With 32766 already the highest, the result is 30003, the first unused value after
            // the taken 30001 and 30002, rather than 30000 itself.
            Assert.Equal(30003, store.GetNewChildCat());
        }

        [Fact]
        public void AutomaticBackupsRotateAndRestore()
        {
            string name = Fresh("auto.backup");
            DPDataStore store = Open(name, true);
            store.AutoBackup();
            // Automatic backups go to BackupDir as the data file's name plus a number, and ".1" is
            // the newest.
            string newest = Path.Combine(DPProperties.BackupDir, name + ".1");
            Assert.True(File.Exists(newest));

            AddRecord(store, "BG", 120, DateTime.Now);
            store.UpdateAll();
            store.AutoBackup();
            // The unforced call right after the first doesn't rotate, so no ".2" appears.
            Assert.False(File.Exists(Path.Combine(DPProperties.BackupDir, name + ".2")));
            store.AutoBackup(true);
            string older = Path.Combine(DPProperties.BackupDir, name + ".2");
            Assert.True(File.Exists(older));
            Assert.Equal(1L, Sql(newest, "SELECT COUNT(*) FROM RecData"));
            Assert.Equal(0L, Sql(older, "SELECT COUNT(*) FROM RecData"));
            Assert.Contains(DPDataStore.GetBackupList(), f => f.Name == name + ".2");
            store.Close();

            // RestoreBackup is static and runs with the store closed. Reopening shows that the
            // data file now holds the older, empty backup.
            DPDataStore.RestoreBackup(older);
            Assert.Equal(0, Open(name).Dataset.RecData.Count);
        }

        [Fact]
        public void BackupIsGzipAndRestoreReloads()
        {
            string name = Fresh("backup");
            string file = Path.Combine(Path.GetTempPath(), name + ".gz");
            DPDataStore store = Open(name, true);
            AddRecord(store, "BG", 88, DateTime.Today);
            store.Backup(file);
            byte[] head = new byte[2];
            using (FileStream s = File.OpenRead(file))
                s.Read(head, 0, 2);
            // The first two bytes must be the gzip signature, so the backup is a gzip stream and
            // not a plain copy.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, head);

            AddRecord(store, "BG", 77, DateTime.Today);
            store.UpdateAll();
            // Restore replaces both the file and the loaded dataset: the unsaved-then-saved 77
            // reading is gone and only 88 is left.
            store.Restore(file);
            Assert.Equal(1, store.Dataset.RecData.Count);
            Assert.Equal(88.0, store.Dataset.RecData[0]["Value"]);

            // Restoring the template file leaves no records and the template's 5 foods.
            store.Restore(DPProperties.DefaultDataFile);
            Assert.Equal(0, store.Dataset.RecData.Count);
            Assert.Equal(5, store.Dataset.Foods.Count);
        }

        [Fact]
        public void ExportFoldsServingsIntoNamesAndImportUnfoldsThem()
        {
            string name = Fresh("export");
            DPDataStore store = Open(name, true);
            AddRecord(store, "Food", 25, DateTime.Today);
            store.UpdateAll();
            DPDataSet.FoodsRow apple = AddFood(store, "Apple", 9003, 100, 0);
            apple["ServingDesc"] = "1 medium";
            AddMeal(store, (int)store.Dataset.RecData[0]["RecID"], "Apple", "1 medium");
            // ExportCEFile returns the path of a SQLite file. In it, a food's serving is folded
            // into its name in brackets, in both Foods and Meals.
            string export = store.ExportCEFile();
            Assert.Equal("Apple [1 medium]", Sql(export, "SELECT FoodDesc FROM Foods"));
            Assert.Equal("Apple [1 medium]", Sql(export, "SELECT FoodDesc FROM Meals"));

            string target = Fresh("import");
            DPDataStore other = Open(target, true);
            // This preference is set before the import and read back afterward, so ImportCEFile
            // must keep the target's preferences.
            other.SetPref("ReportName", "Kept");
            other.ImportCEFile(export);
            Assert.Equal(25.0, other.Dataset.RecData[0]["Value"]);
            other.Close();
            other = Open(target);
            // After import and reopen, the bracketed serving is split back out into ServingDesc,
            // and the meal's FoodDesc is the bare name.
            Assert.Equal("1 medium", Foods(other, "Apple")[0]["ServingDesc"]);
            Assert.Equal("Apple", other.Dataset.Meals[0]["FoodDesc"]);
            Assert.Equal(25.0, other.Dataset.RecData[0]["Value"]);
            Assert.Equal("Kept", other.GetPref("ReportName"));
        }

        [Fact]
        public void PhoneFilesCarryUtcJulianDaysAndOpenInLocalTime()
        {
            string name = Fresh("phone");
            string phone = Path.Combine(Path.GetTempPath(), name + ".sqlite");
            File.Copy(DPProperties.DefaultDataFile, phone, true);
            // Phone files store times as julianday numbers. The inserted row has an empty Label.
            Sql(phone, "INSERT INTO RecData (TimeField, ValueField, Type, Label, modtime) VALUES (julianday('2026-03-01 12:00:00'), 5, 'Food', '', julianday('2026-03-01 12:00:00'))");

            DPDataStore store = new DPDataStore();
            Assert.True(store.OpenIPhoneFile(phone));
            Assert.Equal("Mobile Device", store.ShortName);
            // The stored julianday value is taken as UTC and shown in local time. An empty Label
            // on a Food record loads as "Carbs".
            Assert.Equal(new DateTime(2026, 3, 1, 12, 0, 0, DateTimeKind.Utc).ToLocalTime(), (DateTime)store.Dataset.RecData[0]["Time"]);
            Assert.Equal("Carbs", store.Dataset.RecData[0]["Label"]);

            // CloseAndPrepForIphone unloads the store and writes times back as julianday. The
            // 0.00001-day tolerance is under a second (0.864 s).
            store.CloseAndPrepForIphone();
            Assert.False(store.Loaded);
            Assert.Equal(1L, Sql(phone, "SELECT abs(TimeField - julianday('2026-03-01 12:00:00')) < 0.00001 FROM RecData"));
        }

        [Fact]
        public void RepairDropsOrphanMealsEmptyServingsAndDuplicateFoods()
        {
            string name = Fresh("repair");
            DPDataStore store = Open(name, true);
            AddRecord(store, "Food", 10, DateTime.Today);
            AddFood(store, "Pear", 0, 100, 0);
            // Two Pears share ParentCat 100 and are duplicates. The third has parent 101 and must
            // survive as a distinct food.
            AddFood(store, "Pear", 0, 100, 0);
            AddFood(store, "Pear", 0, 101, 0);
            // Empty brackets after a name are removed by Repair, for foods ("Plum") and meals
            // ("Fig").
            AddFood(store, "Plum []", 0, 100, 0);
            store.UpdateAll();
            int food = (int)store.Dataset.RecData[0]["RecID"];
            AddMeal(store, food, "Fig []", "");
            AddMeal(store, food + 1, "Orphan", "");
            store.UpdateAll();
            Sql(PathOf(name), "UPDATE RecData SET TimeField='2026-01-02T03:04:05'");

            store.Repair();
            Assert.Equal("2026-01-02 03:04:05", Sql(PathOf(name), "SELECT TimeField || '' FROM RecData"));
            // Only the meal pointing at the real record is left; the orphan with RecID one higher
            // is gone.
            Assert.Equal(1L, Sql(PathOf(name), "SELECT COUNT(*) FROM Meals"));
            Assert.Equal("Fig", Sql(PathOf(name), "SELECT FoodDesc FROM Meals"));
            Assert.Equal(1L, Sql(PathOf(name), "SELECT COUNT(*) FROM Foods WHERE FoodDesc='Plum'"));
            Assert.Equal(1L, Sql(PathOf(name), "SELECT COUNT(*) FROM Foods WHERE FoodDesc='Pear' AND ParentCat=100"));
            Assert.Equal(1L, Sql(PathOf(name), "SELECT COUNT(*) FROM Foods WHERE FoodDesc='Pear' AND ParentCat=101"));
        }

        [Fact]
        public void StandardFoodsAreReplacedAndCustomFoodsKept()
        {
            string name = Fresh("standard");
            DPDataStore store = Open(name, true);
            AddFood(store, "My shake", 0, -1, 0);
            // A non-zero NDBID marks a standard food, which ReplaceDefaultFoods removes. The
            // NDBID-0 "My shake" is kept.
            AddFood(store, "Old standard food", 12345, 100, 0);
            store.UpdateAll();

            store.ReplaceDefaultFoods();
            store.Close();
            store = Open(name);
            Assert.Single(Foods(store, "My shake"));
            Assert.Empty(Foods(store, "Old standard food"));
            Assert.Single(Foods(store, "Banana"));
            // The template's 5 standard foods plus the one kept custom food make 6.
            Assert.Equal(6, store.Dataset.Foods.Count);
        }

        [Fact]
        public void CloseAndDelete()
        {
            string name = Fresh("close");
            DPDataStore store = Open(name, true);
            // FullName is the short name with ".dpd" added.
            Assert.Equal(name + ".dpd", store.FullName);
            Assert.NotNull(store.GetConnection());
            store.Close();
            Assert.False(store.Loaded);
            // Close clears ShortName and Loaded, so the store no longer reports a file.
            Assert.Null(store.ShortName);
            DPDataStore.Delete(name);
            Assert.False(DPDataStore.DataFileExists(name));
        }

        [Fact]
        public void MissingFilesTakenNamesAndUnknownPreferencesAreRefused()
        {
            string name = Fresh("refused");
            DPDataStore store = new DPDataStore();
            // Opening a missing file without createnew throws and must not leave a file behind.
            Assert.Throws<FileNotFoundException>(() => store.Open(name, false, false));
            Assert.False(DPDataStore.DataFileExists(name));

            DPDataStore.Create(name);
            // Create refuses a name whose file already exists.
            Assert.Throws<IOException>(() => DPDataStore.Create(name));

            store = Open(name);
            Exception e = Assert.Throws<Exception>(() => store.GetPref("NoSuchPref"));
            Assert.Equal("Invalid Pref: NoSuchPref", e.Message);
        }
    }
}
