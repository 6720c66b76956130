/*
 * Shared helpers for tests on real data files. Fresh clears a name's data file, its ".old" file
 * and its backups. Open opens without the lock. The Add… builders fill every column the tests rely
 * on before adding a row to the in-memory dataset, leaving the writes to UpdateAll. Sql opens a
 * SQLite file directly, so tests can write behind the store's back or check what reached disk.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using DiabetesPilot.Data;
using Xunit;

// The data files, backups and the registry key are shared by every test: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>Helpers for tests that work on data files in DPProperties.DataDir.</summary>
    public abstract class DataFileSupport
    {
        /// <summary>A data file name of this test, with nothing left of it from an earlier run.</summary>
        protected static string Fresh(string name)
        {
            // The "test-" prefix keeps these files apart from other data files. File.Delete
            // doesn't throw for a file that isn't there, so a first run needs no checks.
            name = "test-" + name;
            foreach (string ext in new[] { ".dpd", ".old" })
                File.Delete(DPProperties.DataDir + name + ext);
            foreach (string ext in new[] { "1", "2", "3", "4", "v3" })
                File.Delete(Path.Combine(DPProperties.BackupDir, name + "." + ext));
            return name;
        }

        protected static string PathOf(string name)
        {
            return DPProperties.DataDir + name + ".dpd";
        }

        protected static DPDataStore Open(string name, bool createnew = false)
        {
            DPDataStore store = new DPDataStore();
            // Passes false for the third argument, so these stores never take part in the lock
            // tests.
            Assert.True(store.Open(name, createnew, false));
            return store;
        }

        protected static DPDataSet.RecDataRow AddRecord(DPDataStore store, string type, double value, DateTime time)
        {
            DPDataSet.RecDataRow r = store.Dataset.RecData.NewRecDataRow();
            r["Type"] = type;
            r["Value"] = value;
            r["Time"] = time;
            // CatID and all five flags are set so that none of these columns is left null when the
            // row is saved or read back.
            r["CatID"] = (short)0;
            r.AttribArchive = r.AttribDelete = r.AttribNew = r.AttribPrivate = r.AttribUpdate = false;
            store.Dataset.RecData.AddRecDataRow(r);
            return r;
        }

        protected static DPDataSet.FoodsRow AddFood(DPDataStore store, string desc, int ndbid, short parent, short child)
        {
            DPDataSet.FoodsRow f = store.Dataset.Foods.NewFoodsRow();
            f.FoodDesc = desc;
            f.NDBID = ndbid;
            f.ParentCat = parent;
            f.ChildCat = child;
            // Every food gets 12.5 carbs, so no nutrient column a test might read is left empty.
            f["Carbs"] = 12.5;
            f.AttribArchive = f.AttribDelete = f.AttribNew = f.AttribPrivate = f.AttribUpdate = false;
            store.Dataset.Foods.Rows.Add(f);
            return f;
        }

        protected static DPDataSet.MealsRow AddMeal(DPDataStore store, int recID, string desc, string serving)
        {
            DPDataSet.MealsRow m = store.Dataset.Meals.NewMealsRow();
            m["RecID"] = recID;
            m["FoodDesc"] = desc;
            m["ServingDesc"] = serving;
            // The meal gets ChildCat 0 and one serving, so only RecID, name and serving vary
            // between tests.
            m["ChildCat"] = (short)0;
            m["Servings"] = 1.0;
            store.Dataset.Meals.AddMealsRow(m);
            return m;
        }

        protected static DPDataSet.CategoriesRow AddCategory(DPDataStore store, short id, string name, int sortOrder)
        {
            DPDataSet.CategoriesRow c = store.Dataset.Categories.NewCategoriesRow();
            c.CatID = id;
            c.CatName = name;
            c.SortOrder = sortOrder;
            store.Dataset.Categories.AddCategoriesRow(c);
            return c;
        }

        /// <summary>Runs SQL on a SQLite file and returns the first column of the first row.</summary>
        protected static object Sql(string file, string sql)
        {
            // Opening creates the file if it is absent, which MakeV3 relies on after deleting the
            // old file.
            using (SQLiteConnection conn = new SQLiteConnection("data source=" + file + ";version=3"))
            {
                conn.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                    return cmd.ExecuteScalar();
            }
        }

        protected static DataRow[] Foods(DPDataStore store, string desc)
        {
            return store.Dataset.Foods.Select("FoodDesc = '" + desc + "'");
        }
    }
}
