/*
 * Keeps one ".dpd" SQLite data file loaded into a typed DPDataSet with four tables (RecData,
 * Categories, Foods, Meals) and writes edits back through the generated table adapters. Open finds
 * the file's format from its first bytes or its schema, upgrades older formats one step at a time
 * to the current one, fills the dataset, renumbers category sort order and raises DatasetChanged.
 * A single SQLiteConnection is shared by the four adapters and the direct SQL helpers, which open
 * it when needed and close it afterwards. An optional named mutex per short name keeps two
 * processes from holding the same file. Static helpers manage the data and backup folders, and
 * instance methods cover preferences, rotating and compressed backups, device import and export,
 * and repair. Open or OpenIPhoneFile must run before any method that reads the dataset.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;
using DiabetesPilot.Data.DPDataSetTableAdapters;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.GZip;
using System.Data.OleDb;
using System.Threading;

namespace DiabetesPilot.Data
{
    /// <summary>
    /// A designer component, so it can be placed in a container and disposed with it; Dispose also
    /// releases the loaded dataset.
    /// </summary>
    public class DPDataStore : System.ComponentModel.Component
    {
        /// <summary>
        /// Raised synchronously by PostDatasetChange after Open, import, restore,
        /// ReplaceDefaultFoods, and Close when a lock was held.
        /// </summary>
        public event EventHandler DatasetChanged;

        /// <summary>
        /// Null whenever no file is loaded; Loaded, GetPref, SetPref and UpdateAll all use null to
        /// mean "no file".
        /// </summary>
        private DPDataSet dataset;
        /// <summary>
        /// Designer container; disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Full path of the current file, set by Open and OpenIPhoneFile and used by the
        /// converters, backups, export and restore; Close does not clear it.
        /// </summary>
        private string dataFilePath;
        /// <summary>
        /// Short name without ".dpd"; it is also used to name the mutex, the backup copies and the
        /// file created by Create.
        /// </summary>
        private string shortname;
        /// <summary>
        /// Created once in the constructor and never replaced; SetConnectionFile only changes its
        /// connection string and hands it to the four table adapters.
        /// </summary>
        private SQLiteConnection dataConnection;
        /// <summary>
        /// OLE DB connection used only by ConvertV2FileToV3 to read an old database file; the
        /// designer commands below are also bound to it.
        /// </summary>
        private OleDbConnection oldConnection;
        /// <summary>
        /// These OLE DB adapters and commands are configured in InitializeComponent on
        /// oldConnection; loading and saving go through the four SQLite table adapters declared
        /// further down.
        /// </summary>
        private OleDbDataAdapter recDataAdapter;
        private OleDbDataAdapter foodsDataAdapter;
        private OleDbCommand oleDbSelectCommand2;
        private OleDbCommand oleDbInsertCommand2;
        private OleDbCommand oleDbUpdateCommand2;
        private OleDbCommand oleDbDeleteCommand2;
        private OleDbDataAdapter categoriesDataAdapter;
        private OleDbDataAdapter mealsDataAdapter;
        private OleDbCommand oleDbSelectCommand3;
        private OleDbCommand oleDbInsertCommand3;
        private OleDbCommand oleDbUpdateCommand4;
        private OleDbCommand oleDbDeleteCommand4;
        private OleDbCommand oleDbSelectCommand4;
        private OleDbCommand oleDbInsertCommand4;
        private OleDbCommand oleDbUpdateCommand3;
        private OleDbCommand oleDbDeleteCommand3;
        private OleDbCommand oleDbSelectCommand1;
        private OleDbCommand oleDbDeleteCommand;
        private OleDbCommand oleDbUpdateCommand;
        private OleDbCommand oleDbInsertCommand;
        /// <summary>
        /// Generated SQLite table adapters, each set to ClearBeforeFill, so every Fill replaces the
        /// table's rows instead of appending to them.
        /// </summary>
        private FoodsTableAdapter foodsTableAdapter;
        private MealsTableAdapter mealsTableAdapter;
        private RecDataTableAdapter recDataTableAdapter;
        private CategoriesTableAdapter categoriesTableAdapter;
        /// <summary>
        /// Named mutex held while a file is open with takeLock; null when no lock was taken, and
        /// Close uses that to decide whether to raise DatasetChanged.
        /// </summary>
        private Mutex fileMutex;

        /// <summary>
        /// InitializeComponent must run first because it creates the table adapters that
        /// SetConnectionFile later points at dataConnection. The connection has no connection
        /// string until a file is opened.
        /// </summary>
        public DPDataStore()
        {
            InitializeComponent();
            dataConnection = new SQLiteConnection();
        }

        /// <summary>
        /// Chains to the default constructor, then registers with the container so disposing the
        /// container disposes this store.
        /// </summary>
        public DPDataStore(System.ComponentModel.IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Removes a data file by short name; File.Delete does not throw when the file is absent.
        /// The open connection and dataset are not touched.
        /// </summary>
        public static void Delete(string filename)
        {
            // A null or empty name is ignored so no stray ".dpd" file is touched.
            if (filename == null || filename.Length == 0)
                return;
            // The path is built by joining DataDir and the name directly, without Path.Combine.
            string pathname = DPProperties.DataDir + filename + ".dpd";
            File.Delete(pathname);
        }

        /// <summary>
        /// Makes a new data file as a copy of the shipped template, so it starts with the
        /// template's rows; Open's createnew path empties them afterwards.
        /// </summary>
        public static void Create(string filename)
        {
            if (filename == null || filename.Length == 0)
                return;
            string pathname = DPProperties.DataDir + filename + ".dpd";
            // Fails if the file already exists, since overwrite is false.
            File.Copy(DPProperties.DefaultDataFile, pathname, false);
        }

        /// <summary>
        /// Empties the four tables in the file and then in memory. Unlike PurgeTable it calls Open
        /// without checking State, so the connection is expected to be closed on entry.
        /// </summary>
        public void DeleteAll()
        {
            dataConnection.Open();
            IDbCommand cmd = dataConnection.CreateCommand();
            // Each DELETE runs as its own statement with no surrounding transaction, so a failure
            // partway leaves earlier tables already emptied.
            cmd.CommandText = "DELETE FROM Foods";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "DELETE FROM RecData";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "DELETE FROM Categories";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "DELETE FROM Meals";
            cmd.ExecuteNonQuery();
            // Clear drops the rows without recording deletions, so the in-memory tables hold no
            // pending changes and a later UpdateAll has nothing to send for them.
            dataset.Foods.Clear();
            dataset.RecData.Clear();
            dataset.Categories.Clear();
            dataset.Meals.Clear();
            dataConnection.Close();
        }

        /// <summary>
        /// The DataTable's TableName is used as the SQL table name, so only tables whose names
        /// match a table in the file can be passed.
        /// </summary>
        public void PurgeTable(DataTable table)
        {
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            IDbCommand cmd = dataConnection.CreateCommand();
            // The name is concatenated into the SQL text and not passed as a parameter.
            cmd.CommandText = "DELETE FROM " + table.TableName;
            cmd.ExecuteNonQuery();
            dataConnection.Close();
            // The file is emptied before the in-memory table, and the connection is closed in
            // between, even if it was open on entry.
            table.Clear();
        }

        /// <summary>
        /// Needs SetConnectionFile to have run and a DPDataSet to exist. Order: records,
        /// categories, foods, meals; each Fill replaces that table's rows.
        /// </summary>
        private void FillAll()
        {
            recDataTableAdapter.Fill(dataset.RecData);
            categoriesTableAdapter.Fill(dataset.Categories);
            foodsTableAdapter.Fill(dataset.Foods);
            mealsTableAdapter.Fill(dataset.Meals);
        }

        /// <summary>
        /// Reloads from the file, so any unsaved record or meal edits in memory are lost.
        /// </summary>
        public void RefreshData()
        {
            // Only records and meals are reloaded; categories and foods keep their in-memory
            // state.
            dataset.RecData.Clear();
            dataset.Meals.Clear();
            recDataTableAdapter.Fill(dataset.RecData);
            mealsTableAdapter.Fill(dataset.Meals);
        }

        /// <summary>
        /// Drops the dataset first so Loaded turns false, then closes the connection. dataFilePath
        /// is left as it was, so only a new Open should follow.
        /// </summary>
        public void Close()
        {
            dataset = null;
            dataConnection.Close();
            if (fileMutex != null)
            {
                // Closing the handle ends this store's use of the named mutex; fileMutex is set to
                // null so the next GetLock creates a fresh one.
                fileMutex.Close();
                fileMutex = null;
                // The change event fires only when a lock was held, i.e. for files opened through
                // Open with takeLock.
                PostDatasetChange();
            }
            // After Close, ShortName returns null and FullName returns just ".dpd".
            shortname = null;
        }
        

        /// <summary>
        /// The name passed to Open, or "Mobile Device" after OpenIPhoneFile; null when closed.
        /// </summary>
        public string ShortName
        {
            get { return shortname; }
        }

        /// <summary>
        /// File name without the folder, e.g. "Diary" gives "Diary.dpd".
        /// </summary>
        public string FullName
        {
            get { return shortname + ".dpd"; }
        }


        /// <summary>
        /// True from a successful Open or OpenIPhoneFile until Close.
        /// </summary>
        public bool Loaded
        {
            get { return dataset != null; }
        }

        /// <summary>
        /// Checks only the data folder, using the same name-plus-".dpd" rule as Create and Delete.
        /// </summary>
        public static bool DataFileExists(string shortname)
        {
            string pathname = DPProperties.DataDir + shortname + ".dpd";
            return File.Exists(pathname);
        }

        /// <summary>
        /// Works only in memory: renumbered rows become Modified and reach the file on the next
        /// UpdateAll or categories adapter Update.
        /// </summary>
        private void NormalizeSortOrder()
        {
            if (dataset == null)
                return;
            // The view is sorted by the current SortOrder before renumbering, so relative order is
            // kept while gaps and duplicates are removed.
            DataView catview = new DataView(dataset.Categories);
            // Renumbers categories 1..n in their current order, e.g. SortOrder 3, 7, 9 become 1,
            // 2, 3. "Unfiled" is excluded and keeps its own value.
            catview.Sort = "SortOrder";
            // The filter matches the name exactly, so only a category named exactly "Unfiled" is
            // excluded.
            catview.RowFilter = "CatName <> 'Unfiled'";
            DPDataSet.CategoriesRow r;
            // BeginLoadData suspends notifications and constraint checks while every row is
            // rewritten; EndLoadData turns them back on.
            dataset.Categories.BeginLoadData();
            for (int i = 0; i < catview.Count; i++)
            {
                r = (DPDataSet.CategoriesRow)catview[i].Row;
                r.SortOrder = i + 1;
            }
            dataset.Categories.EndLoadData();
        }

        /// <summary>
        /// Returns the ID of a category with this exact name, creating and saving a new one if none
        /// exists. Requires a loaded dataset.
        /// </summary>
        public short GetIDForCategory(string name)
        {
            // i is a short so it can be returned as the new CatID; when every ID from 128 to 255
            // is taken, the loop leaves it at 256.
            short i;
            // Find the category and return the ID
            int j;
            DPDataSet.CategoriesRow r;
            // Names match exactly and case-sensitively, so "Lunch" and "lunch" are separate
            // categories.
            for (j = 0; j < dataset.Categories.Rows.Count; j++)
            {
                r = (DPDataSet.CategoriesRow)dataset.Categories.Rows[j];
                if (r.CatName.Equals(name))
                {
                    return r.CatID;
                }
            }
            // Create a new ID and return it.
            bool good;
            // New category IDs are taken from 128 to 255, the first one not already in use.
            for (i = 128; i <= 255; i++)
            {
                good = true;
                // Each candidate is checked against every row, so the search costs about 128 times
                // the category count in the worst case.
                foreach (DPDataSet.CategoriesRow cat in dataset.Categories)
                {
                    if (cat.CatID == i)
                    {
                        good = false;
                        break;
                    }
                }
                if (good)
                    break;
            }
            // Example: with IDs 128 to 255 all in use the loop ends with i = 256 and this throws;
            // with 128 and 129 used the loop breaks at 130.
            if (i > 255)
                throw new Exception("Unable to find free ID for new category");
            else
            {
                DPDataSet.CategoriesRow cat = dataset.Categories.NewCategoriesRow();
                cat.CatName = name;
                cat.CatID = i;
                // With no categories yet, MAX is DBNull and the new one is the first.
                object max = dataset.Categories.Compute("MAX(SortOrder)","");
                // Example: if the highest SortOrder is 5 the new category gets 6, placing it last;
                // "Unfiled" is included in the MAX here even though NormalizeSortOrder skips it.
                cat.SortOrder = (max.Equals(DBNull.Value) ? 0 : (int)max) + 1;
                dataset.Categories.AddCategoriesRow(cat);
                // A new category is saved to the file at once, not on the next UpdateAll.
                this.categoriesTableAdapter.Update(dataset.Categories);
                return i;
            }
        }

        /// <summary>
        /// Loads a data file by short name. Returns false only when takeLock is set and the lock
        /// cannot be had within a second; throws FileNotFoundException when the file is missing and
        /// createnew is false, and throws for an unknown format.
        /// </summary>
        public bool Open(string name, bool createnew, bool takeLock)
        {
            // The name is the short name that FileList gives and Create takes, dots included.
            dataFilePath = Path.Combine(DPProperties.DataDir, name + ".dpd");
            shortname = name;
            // Reset before anything else so Loaded stays false unless a later step builds a
            // dataset.
            dataset = null;
            fileMutex = null;
            if (takeLock)
            {
                // When the lock is taken by another process, Open returns false with nothing
                // loaded.
                if (!GetLock(shortname))
                    return false;
            }
            if (File.Exists(dataFilePath))
            {
                // GetVersion reads the file header and may open the file with its own SQLite
                // connection, so it runs before the shared connection is pointed at the file.
                switch (GetVersion(dataFilePath))
                {
                    // Each older format climbs one step at a time to V4 and then falls through to
                    // the normal load in case 4, so a new format only needs one more case and one
                    // more step.
                    case 1:
                        ConvertV1FileToV3();
                        // The V1/V2 converters leave a filled dataset and the connection on the new
                        // file; the connection is closed before the V3-to-V4 step opens its own to
                        // the same file, while the name and the lock stay.
                        dataConnection.Close();
                        ConvertV3FileToV4();
                        goto case 4;
                    case 2:
                        ConvertV2FileToV3();
                        dataConnection.Close();
                        ConvertV3FileToV4();
                        goto case 4;
                    case 3:
                        this.ConvertV3FileToV4();
                        goto case 4;
                    case 4:
                        // Runs after every conversion path as well, since ConvertV3FileToV4 works
                        // through its own connection and the shared one must be aimed at the file
                        // before filling.
                        SetConnectionFile(dataFilePath);
                        dataset = new DPDataSet();
                        FillAll();
                        break;
                    default:
                        throw new Exception("Unknown data file version");
                }
            }
            else if (createnew)
            {
                // Create copies the template without overwrite; File.Exists was false just above,
                // so the copy has no existing file to collide with.
                Create(shortname);
                SetConnectionFile(dataFilePath);
                dataset = new DPDataSet();
                FillAll();
                // A new file is copied from the default template, then emptied so it starts with
                // no records, foods, categories or meals.
                DeleteAll();
            }
            else
                throw new FileNotFoundException("Requested data file not found during open", dataFilePath);
            // Runs on every successful load, so opening a file can leave category rows Modified
            // until the next save.
            NormalizeSortOrder();
            PostDatasetChange();
            return true;
        }

        /// <summary>
        /// Loads a file from outside the data folder, rewriting some of its values in place on disk
        /// first. No lock, no version check and no sort-order normalization are done, and
        /// DatasetChanged is not raised.
        /// </summary>
        public bool OpenIPhoneFile(string file)
        {
            dataFilePath = file;
            // Phone files get a fixed name and no lock, since they are not in the data directory.
            shortname = "Mobile Device";
            dataset = null;
            fileMutex = null;
            SetConnectionFile(dataFilePath);
            // Opened without checking State, so the connection must be closed on entry.
            dataConnection.Open();
            IDbCommand cmd = dataConnection.CreateCommand();
            // Stored times are turned into local time text for the desktop tables;
            // CloseAndPrepForIphone reverses this before the file goes back.
            cmd.CommandText = "UPDATE RecData SET TimeField=datetime(TimeField, \"localtime\")";
            cmd.ExecuteNonQuery();
            // Normalizes fields by record type: 'BP' rows get an empty Label, 'Note' rows a NULL
            // ValueField and 'Food' rows the Label 'Carbs'.
            cmd.CommandText = "UPDATE RecData SET Label='' WHERE Type='BP'";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "UPDATE RecData SET ValueField=NULL WHERE Type='Note';";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "UPDATE RecData SET Label='Carbs' WHERE Type='Food';";
            cmd.ExecuteNonQuery();
            // datetime() rewrites each modtime value into SQLite's standard date-time text form.
            cmd.CommandText = "UPDATE RecData SET modtime=datetime(modtime);";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "UPDATE Foods SET modtime=datetime(modtime);";
            cmd.ExecuteNonQuery();
            // Closed before filling; the adapters open and close the connection themselves as
            // FillAll runs.
            dataConnection.Close();
            dataset = new DPDataSet();
            FillAll();
            return true;
        }

        /// <summary>
        /// Reverses the time conversion on the file itself, then closes the store; unsaved dataset
        /// edits are not written first.
        /// </summary>
        public void CloseAndPrepForIphone()
        {
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            IDbCommand cmd = dataConnection.CreateCommand();
            // Turns local times back into UTC Julian day numbers, the inverse of the conversion in
            // OpenIPhoneFile, then closes the store.
            cmd.CommandText = "UPDATE RecData SET TimeField=julianday(TimeField, \"utc\")";
            cmd.ExecuteNonQuery();
            dataConnection.Close();
            // fileMutex is null for phone files, so Close raises no DatasetChanged event here.
            Close();
        }


        /// <summary>
        /// Same as AutoBackup(false): a copy is made only if a file is loaded and the newest copy
        /// is at least two days old.
        /// </summary>
        public void AutoBackup()
        {
            AutoBackup(false);
        }

        /// <summary>
        /// Keeps up to four rotating copies named "&lt;short name&gt;.1" to ".4" in the backup
        /// folder, where ".1" is the newest.
        /// </summary>
        public void AutoBackup(bool force)
        {
            // Example: copies made on day 0 and checked again on day 1 are skipped; on day 2 or
            // later the rotation runs.
            const int COPIESTOKEEP = 4;
            TimeSpan d = TimeSpan.FromDays(2);
            if (!Directory.Exists(DPProperties.BackupDir))
            {
                Directory.CreateDirectory(DPProperties.BackupDir);
            }
            // Unless forced, a backup is skipped when nothing is loaded or the newest copy is less
            // than two days old.
            if (!force)
            {
                if (!this.Loaded)
                    return;
                string newest;
                newest = Path.Combine(DPProperties.BackupDir, ShortName + ".1");
                if (File.Exists(newest))
                {
                    // Both sides are local time, so the age is the plain elapsed time since the
                    // ".1" file was created.
                    TimeSpan u = DateTime.Now.Subtract(File.GetCreationTime(newest));
                    if (u < d)
                        return;
                }
            }
            int i;
            string oldName;
            string newName;
            // Rotates copies: .3 to .4, .2 to .3, .1 to .2, dropping the old .4, so at most four
            // copies are kept and .1 is always the newest.
            for (i = COPIESTOKEEP; i > 1; i--)
            {
                newName = Path.Combine(DPProperties.BackupDir, ShortName + "." + i);
                oldName = Path.Combine(DPProperties.BackupDir, ShortName + "." + (i - 1));
                File.Delete(newName);
                if (File.Exists(oldName))
                    File.Move(oldName, newName);
            }
            // Copies the file as it is on disk; dataset edits not yet saved with UpdateAll are not
            // in the backup.
            oldName = dataFilePath;
            newName = Path.Combine(DPProperties.BackupDir, ShortName + ".1");
            // The slot for .1 was emptied by the rotation, so this copy does not need to
            // overwrite.
            File.Copy(oldName, newName);
        }

        /// <summary>
        /// Static: copies the file into the data folder without reloading any open store. Example:
        /// "Diary.2" is restored as "Diary.dpd", since ChangeExtension replaces ".2".
        /// </summary>
        public static void RestoreBackup(String restorePath)
        {
            // The restored file keeps the backup's base name with a ".dpd" extension and
            // overwrites any data file of that name.
            String restoreTarget = Path.Combine(DPProperties.DataDir, Path.ChangeExtension(Path.GetFileName(restorePath), ".dpd"));
            File.Copy(restorePath, restoreTarget, true);
        }

        /// <summary>
        /// Lists every file in the backup folder, creating the folder first if needed; this
        /// includes the rotating copies and any ".v3" snapshots made by ConvertV3FileToV4.
        /// </summary>
        public static FileInfo[] GetBackupList()
        {
            if (!Directory.Exists(DPProperties.BackupDir))
            {
                Directory.CreateDirectory(DPProperties.BackupDir);
            }
            DirectoryInfo diinfo = new DirectoryInfo(DPProperties.BackupDir);
            return diinfo.GetFiles("*");
        }

        /// <summary>
        /// Points the shared connection at a file and gives it to all four table adapters; the
        /// connection should be closed when this runs.
        /// </summary>
        private void SetConnectionFile(string filename)
        {
            string connStr = "data source=" + filename + ";version=3";
            dataConnection.ConnectionString = connStr;
            foodsTableAdapter.Connection = dataConnection;
            recDataTableAdapter.Connection = dataConnection;
            mealsTableAdapter.Connection = dataConnection;
            categoriesTableAdapter.Connection = dataConnection;
        }

        /**
         * @returns 1 for Old Legacy XML File (which are actually gziped)
         *          2 for MS Access file
         *          3 for older SQLite format
         *          4 for current 
         */
        private int GetVersion(string filename)
        {
            // Reads only the first four bytes; results 1 and 2 come from the header alone, while 3
            // and 4 need a query against the file.
            int result;
            // Try reading as Old Legacy XML with GZip
            FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The buffer starts zeroed, so a file shorter than four bytes leaves zeros in the
            // unread slots and falls through to the SQLite probe.
            byte[] buf = new byte[4];
            fs.Read(buf, 0, 4);
            fs.Close();
            // The first three bytes match the gzip header, which the V1 XML logs use.
            if (buf[0] == 0x1F && buf[1] == 0x8b && buf[2] == 0x08)
            {
                result = 1;
            }
            // Try reading file as an MS Access
            else if (buf[0] == 0x00 && buf[1] == 0x01 && buf[2] == 0x00 && buf[3] == 0x00)
            {
                result = 2;
            }
            // Try reading as newer SQLite file with new field(modtime) in recdata table
            else
            {
                // Any other header is assumed to be SQLite; the version depends on whether RecData
                // has the modtime column that ConvertAnyV3FileToV4 adds.
                SQLiteConnection conn = new SQLiteConnection("data source=" + filename + ";version=3");
                try
                {
                    conn.Open();
                    IDbCommand cmd = conn.CreateCommand();
                    cmd.CommandText = "SELECT modtime FROM RecData LIMIT 1";
                    // The column is checked when the statement is prepared, so an empty RecData
                    // still yields 4 when modtime exists.
                    cmd.ExecuteScalar();
                    conn.Close();
                    result = 4;
                }
                catch (SQLiteException ex)
                {
                    conn.Close();
                    // Only a missing-column error means version 3; any other SQLite error, such as
                    // a file that is not a database, is rethrown.
                    if (ex.Message.Contains("no such column"))
                        result = 3;
                    else
                    {
                        throw ex;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the current data file with an imported one and reloads it, keeping only the
        /// report name from the old file. Unsaved in-memory edits are discarded by RejectChanges.
        /// </summary>
        public void ImportCEFile(string importPath)
        {
            // Closed first so the copy below can replace the file; GetPref then opens and closes
            // the connection again to read the old name.
            dataConnection.Close();
            // The report name is saved and put back because the imported file replaces the whole
            // data file, preferences included.
            string oldName = GetPref("ReportName");
            if (dataset != null)
                dataset.RejectChanges();
            // The import file is upgraded in place before it is copied over the current data file.
            ConvertAnyV3FileToV4(importPath);
            // The import file has already been upgraded to V4, so the reload below needs no
            // conversion.
            File.Copy(importPath, dataFilePath, true);
            if (dataset != null)
            {
                dataset.Clear();
                FillAll();
            }
            // Runs after the refill, then SetPref writes the saved report name into the newly
            // copied file.
            UpdateAll();
            SetPref("ReportName", oldName);
            PostDatasetChange();
        }

        /// <summary>
        /// Saves pending edits, copies the data file to a new temp file and converts that copy for
        /// the older device format. The caller receives the temp path and owns the file.
        /// </summary>
        public string ExportCEFile()
        {
            UpdateAll();
            string tmpName = Path.GetTempFileName();
            // GetTempFileName creates an empty file, which is why the copy must overwrite.
            File.Copy(dataFilePath, tmpName, true);
            // The export works on a temp copy so the user's file keeps the V4 format.
            PrepV4FileForV3Device(tmpName);
            return tmpName;
        }

        /// <summary>
        /// Builds a current data file from a gzip-compressed XML file: the original is moved aside,
        /// a new file is made from the template, the XML is read into DPDataSetV1, rows are copied
        /// table by table, and UpdateAll writes them. Requires dataFilePath and shortname to be
        /// set.
        /// </summary>
        private void ConvertV1FileToV3()
        {
            // The original is moved aside to ".old"; on any failure the partial new file is
            // deleted and the original moved back.
            string oldFile = Path.ChangeExtension(dataFilePath, ".old");
            // Any leftover ".old" file is removed first because File.Move fails when the target
            // exists.
            File.Delete(oldFile);
            File.Move(dataFilePath, oldFile);

            try
            {
                // Create a new file
                Create(shortname);
                SetConnectionFile(dataFilePath);
                dataset = new DPDataSet();
                // Filling from the new template file means Foods already holds the template foods,
                // which GetNewChildCat takes into account when picking group IDs.
                FillAll();

                // Import some stuff
                Stream inS = new GZipInputStream(File.OpenRead(oldFile));
                DPDataSetV1 oldData = new DPDataSetV1();
                // ReadXml reads the decompressed stream into the typed V1 dataset.
                oldData.ReadXml(inS);
                inS.Close();

                // Delete some of the stuff in the tables
                foreach(DataRow oldRow in dataset.Categories.Rows)
                   oldRow.Delete();

                // Copy over the categories
                foreach (DPDataSetV1.CategoriesRow rOld in oldData.Categories)
                {
                    DPDataSet.CategoriesRow rNew = dataset.Categories.NewCategoriesRow();
                    foreach (DataColumn c in oldData.Categories.Columns)
                    {
                        // Columns are copied by name, so every column of the V1 table must also
                        // exist in the new one.
                        rNew[c.ColumnName] = rOld[c.ColumnName];
                    }
                    dataset.Categories.AddCategoriesRow(rNew);
                }

                // Copy over the records
                dataset.RecData.BeginLoadData();
                foreach (DPDataSetV1.RecDataRow rOld in oldData.RecData)
                {
                    DPDataSet.RecDataRow rNew = dataset.RecData.NewRecDataRow();
                    foreach (DataColumn c in oldData.RecData.Columns)
                        rNew[c.ColumnName] = rOld[c.ColumnName];
                    dataset.RecData.AddRecDataRow(rNew);
                }
                // Sync flags are cleared on all imported records so they are not all sent out as
                // changes.
                foreach (DPDataSet.RecDataRow rNew in dataset.RecData.Rows)
                {
                    // Clear all flags so that we don't export everything
                    rNew.AttribDelete = false;
                    rNew.AttribArchive = false;
                    rNew.AttribPrivate = false;
                    rNew.AttribUpdate = false;
                    rNew.AttribNew = false;
                }
                dataset.RecData.EndLoadData();

                // Copy over the foods
                dataset.Foods.BeginLoadData();
                DPDataSet.FoodsRow foodsNew;
                DataView foodsOld = oldData.Foods.DefaultView;
                // Only top-level groups (ParentCat -101 in the old data) are copied here, each
                // followed by its children.
                foodsOld.RowFilter = "ParentCat=-101";
                foreach (DataRowView vrow in foodsOld)
                {
                    DPDataSetV1.FoodsRow rOld = (DPDataSetV1.FoodsRow)vrow.Row;
                    foodsNew = dataset.Foods.NewFoodsRow();
                    foreach (DataColumn c in oldData.Foods.Columns)
                    {
                        // RecID is not copied so the new table assigns fresh IDs.
                        if (!c.ColumnName.Equals("RecID"))
                            foodsNew[c.ColumnName] = rOld[c.ColumnName];
                    }
                    foodsNew.AttribUpdate = true;
                    foodsNew.AttribDelete = false;
                    foodsNew.AttribArchive = false;
                    foodsNew.AttribPrivate = false;
                    foodsNew.AttribNew = false;
                    DataView childOld = oldData.Foods.DefaultView;
                    // Children are found by the parent's old ChildCat before it is replaced with a
                    // new group ID, and each child is then pointed at the new ID.
                    childOld.RowFilter = "ParentCat=" + foodsNew["ChildCat"];
                    // GetNewChildCat takes the current MAX over Foods, and each group's children
                    // are added before the next call, so each group gets a higher ID. Example: if
                    // the highest ChildCat is 30004 the group gets 30005.
                    foodsNew["ChildCat"] = GetNewChildCat();
                    foreach (DataRowView vrowChild in childOld)
                    {
                        DPDataSet.FoodsRow foodsChild = dataset.Foods.NewFoodsRow();
                        rOld = (DPDataSetV1.FoodsRow)vrowChild.Row;
                        foreach (DataColumn c in oldData.Foods.Columns)
                        {
                            if (!c.ColumnName.Equals("RecID"))
                                foodsChild[c.ColumnName] = rOld[c.ColumnName];
                        }
                        foodsChild["ParentCat"] = foodsNew["ChildCat"];
                        ClearNewFoodFields(foodsChild);
                        dataset.Foods.Rows.Add(foodsChild);
                    }
                    // The parent row is added after its children, once its new ChildCat is final.
                    dataset.Foods.Rows.Add(foodsNew);
                }

                // Handle the custom cat
                foodsOld.RowFilter = "(NDBID=0 OR CatID=1) AND ChildCat=0";
                foodsNew = dataset.Foods.NewFoodsRow();
                // Taken before the loop so every custom food below points at this one group.
                short customChildCat = GetNewChildCat();
                foodsNew["RecPos"] = 0;
                // ParentCat -1 puts this group at the top level.
                foodsNew["ParentCat"] = -1;
                foodsNew["ChildCat"] = customChildCat;
                foodsNew["Calories"] = 0;
                foodsNew["Carbs"] = 0;
                foodsNew["Cholesterol"] = 0;
                foodsNew["Fatcal"] = 0;
                foodsNew["Fiber"] = 0;
                foodsNew["FoodDesc"] = "My Custom Foods (old)";
                foodsNew["Reserved1"] = 0;
                foodsNew["Reserved2"] = 0;
                foodsNew["Reserved3"] = 0;
                foodsNew["Reserved4"] = 0;
                foodsNew["Protein"] = 0;
                foodsNew["SatFat"] = 0;
                foodsNew["Sodium"] = 0;
                foodsNew["Sugars"] = 0;
                foodsNew["TotFat"] = 0;
                foodsNew["NDBID"] = 0;
                foodsNew["CatID"] = 0;
                foodsNew["AttribArchive"] = false;
                foodsNew["AttribDelete"] = false;
                foodsNew["AttribPrivate"] = false;
                foodsNew["AttribUpdate"] = false;
                foodsNew["AttribNew"] = true;
                dataset.Foods.Rows.Add(foodsNew);
                foreach (DataRowView vrow in foodsOld)
                {
                    DPDataSetV1.FoodsRow rOld = (DPDataSetV1.FoodsRow)vrow.Row;
                    foodsNew = dataset.Foods.NewFoodsRow();
                    foreach (DataColumn c in oldData.Foods.Columns)
                    {
                        if (!c.ColumnName.Equals("RecID"))
                            foodsNew[c.ColumnName] = rOld[c.ColumnName];
                    }
                    foodsNew["ParentCat"] = customChildCat;
                    if (rOld["ChildCat"].Equals((short)0))
                    {
                        foodsNew["AttribDelete"] = true;
                        foodsNew["AttribUpdate"] = false;
                    }
                    else
                    {
                        foodsNew["AttribDelete"] = false;
                        foodsNew["AttribUpdate"] = true;
                    }
                    foodsNew["AttribArchive"] = false;
                    foodsNew["AttribPrivate"] = false;
                    foodsNew["AttribUpdate"] = true;
                    foodsNew["AttribNew"] = false;
                    // Zeros the fields that ClearNewFoodFields covers on each copied custom food.
                    ClearNewFoodFields(foodsNew);
                    dataset.Foods.Rows.Add(foodsNew);
                }
                dataset.Foods.EndLoadData();

                // Copy over the meals
                dataset.Meals.BeginLoadData();
                // Meals are copied column by column with no ID or group changes.
                foreach (DPDataSetV1.MealsRow rOld in oldData.Meals)
                {
                    DPDataSet.MealsRow rNew = dataset.Meals.NewMealsRow();
                    foreach (DataColumn c in oldData.Meals.Columns)
                        rNew[c.ColumnName] = rOld[c.ColumnName];
                    dataset.Meals.AddMealsRow(rNew);
                }
                dataset.Meals.EndLoadData();

                // Commit the changes
                UpdateAll();
                oldData.Dispose();
            }
            catch (Exception ex)
            {
                // Restores the original file so the failed conversion leaves the folder as it was;
                // the wrapped exception keeps the cause.
                File.Delete(dataFilePath);
                File.Move(oldFile, dataFilePath);
                throw new Exception("Error while converting old data file.  Old file restored without conversion. (" + ex.Message + ")", ex);
            }
        }

        /// <summary>
        /// Sets Fatcal, SatFat, Cholesterol, Sodium, Sugars and Reserved2 to Reserved4 to zero on a
        /// copied row, overwriting what the old file held; Calories, Carbs, Fiber, Protein, TotFat
        /// and Reserved1 are kept.
        /// </summary>
        private void ClearNewFoodFields(DataRow r)
        {
            r["Fatcal"] = 0;
            r["SatFat"] = 0;
            r["Cholesterol"] = 0;
            r["Sodium"] = 0;
            r["Sugars"] = 0;
            r["Reserved2"] = 0;
            r["Reserved3"] = 0;
            r["Reserved4"] = 0;
        }


        /// <summary>
        /// Builds a current data file from an older OLE DB database, in the same steps as the V1
        /// conversion but reading through OleDbDataReader queries on oldConnection.
        /// </summary>
        private void ConvertV2FileToV3()
        {
            // Same ".old" rename and restore-on-failure scheme as the V1 conversion.
            string oldFile = Path.ChangeExtension(dataFilePath, ".old");
            File.Delete(oldFile);
            File.Move(dataFilePath, oldFile);

            try
            {
                // Create a new file
                Create(shortname);
                SetConnectionFile(dataFilePath);
                dataset = new DPDataSet();
                FillAll();

                // Import some stuff
                oldConnection.ConnectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;Jet OLEDB:Database Password=LEGACY_DB_PASSWORD;Data Source=\"" + oldFile + "\";Password=;Jet OLEDB:Engine Type=5;Jet OLEDB:Global Bulk Transactions=1;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;Extended Properties=;Mode=Share Deny None;Jet OLEDB:New Database Password=;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;Jet OLEDB:Compact Without Replica Repair=False;User ID=Admin;Jet OLEDB:Encrypt Database=False";
                oldConnection.Open();
                DataRow r;

                // Get the data from RecData
                OleDbCommand cmd = new OleDbCommand("SELECT Label, Type, AttribArchive, AttribDelete, AttribNew, AttribPrivate, AttribUpdate, Note, Time, Value, CatID, RecID, RecPos FROM RecData",oldConnection);
                OleDbDataReader dr = cmd.ExecuteReader();
                int i;
                while (dr.Read())
                {
                    // Columns are copied by name, so each SELECT list must use the new table's
                    // column names.
                    r = dataset.RecData.NewRow();
                    for(i = 0; i < dr.FieldCount; i++)
                        r[dr.GetName(i)] = dr[i];
                    dataset.RecData.Rows.Add(r);
                }
                dr.Close();

                // Now copy the Meals
                cmd = new OleDbCommand("SELECT ParentCat, ChildCat, NDBID, Calories, FatCal, TotFat, SatFat, Cholesterol, Sodium, Carbs, Fiber, Sugars, Protein, Reserved1, Reserved2, Reserved3, Reserved4, FoodDesc, Servings, RecID, RecKey FROM Meals", oldConnection);
                dr = cmd.ExecuteReader();
                int j;
                while (dr.Read())
                {
                    r = dataset.Meals.NewRow();
                    for (j = 0; j < dr.FieldCount; j++)
                        r[dr.GetName(j)] = dr[j];
                    // Meals read from the old file get the same nutrient and reserved fields
                    // zeroed as foods do.
                    ClearNewFoodFields(r);
                    dataset.Meals.Rows.Add(r);
                }
                dr.Close();

                // Get the Categories
                cmd = new OleDbCommand("SELECT CatName, CatChanged, CatID, SortOrder FROM Categories", oldConnection);
                dr = cmd.ExecuteReader();
                foreach(DataRow rD in dataset.Categories.Rows)
                   rD.Delete();
                while (dr.Read())
                {
                    r = dataset.Categories.NewRow();
                    int i3;
                    for (i3 = 0; i3 < dr.FieldCount; i3++)
                        r[dr.GetName(i3)] = dr[i3];
                    dataset.Categories.Rows.Add(r);
                }
                dr.Close();

                // Get the Foods with ParentCat=-101
                cmd = new OleDbCommand("SELECT ParentCat, ChildCat, NDBID, Calories, FatCal, TotFat, SatFat, Cholesterol, Sodium, Carbs, Fiber, Sugars, Protein, Reserved1, Reserved2, Reserved3, Reserved4, FoodDesc, CatID, RecPos, AttribArchive, AttribDelete, AttribNew, AttribPrivate, AttribUpdate FROM Foods WHERE ParentCat=-101", oldConnection);
                dr = cmd.ExecuteReader();

                // Insert those rows and their children (ParantCat == svaed ChildCat)
                while (dr.Read())
                {
                    r = dataset.Foods.NewRow();
                    int i2;
                    for (i2 = 0; i2 < dr.FieldCount; i2++)
                        r[dr.GetName(i2)] = dr[i2];
                    r["AttribUpdate"] = true;

                    // Insert the Children for this item
                    OleDbCommand childCmd = new OleDbCommand("SELECT ParentCat, ChildCat, NDBID, Calories, FatCal, TotFat, SatFat, Cholesterol, Sodium, Carbs, Fiber, Sugars, Protein, Reserved1, Reserved2, Reserved3, Reserved4, FoodDesc, CatID, RecPos, AttribArchive, AttribDelete, AttribNew, AttribPrivate, AttribUpdate FROM Foods WHERE ParentCat=?", oldConnection);
                    // Children are read by the old ChildCat before the parent gets a new group ID.
                    childCmd.Parameters.AddWithValue("ParentCat", r["ChildCat"]);
                    // The child reader runs on the same connection while the outer reader is still
                    // open.
                    OleDbDataReader dr2 = childCmd.ExecuteReader();
                    // The new group ID is set only after the child query has bound the old
                    // ChildCat value.
                    r["ChildCat"] = GetNewChildCat();
                    while (dr2.Read())
                    {
                        DataRow r2 = dataset.Foods.NewFoodsRow();
                        int i3;
                        for (i3 = 0; i3 < dr2.FieldCount; i3++)
                            r2[dr2.GetName(i3)] = dr2[i3];
                        r2["ParentCat"] = r["ChildCat"];
                        ClearNewFoodFields(r2);
                        dataset.Foods.Rows.Add(r2);
                    }
                    dr2.Close();
                    dataset.Foods.Rows.Add(r);
                }
                dr.Close();

                // Insert all the stuff that parentCat should be -1 and include all the old custom foods
                cmd = new OleDbCommand("SELECT ParentCat, ChildCat, NDBID, Calories, FatCal, TotFat, SatFat, Cholesterol, Sodium, Carbs, Fiber, Sugars, Protein, Reserved1, Reserved2, Reserved3, Reserved4, FoodDesc, CatID, RecPos, AttribArchive, AttribDelete, AttribNew, AttribPrivate, AttribUpdate FROM Foods WHERE (NDBID=0 OR CatID=1) AND ChildCat=0", oldConnection);
                // Same custom-food selection as the V1 path; the rows are gathered under a new
                // top-level group created just below.
                dr = cmd.ExecuteReader();

                // Create a new folder for my custom items
                r = dataset.Foods.NewFoodsRow();
                // Taken before the custom group row exists; later calls see this row through
                // MAX(ChildCat).
                short customChildCat = GetNewChildCat();
                r["RecPos"] = 0;
                r["ParentCat"] = -1;
                r["ChildCat"] = customChildCat;
                r["Calories"] = 0;
                r["Carbs"] = 0;
                r["Cholesterol"] = 0;
                r["Fatcal"] = 0;
                r["Fiber"] = 0;
                r["FoodDesc"] = "My Custom Foods (old)";
                r["Reserved1"] = 0;
                r["Reserved2"] = 0;
                r["Reserved3"] = 0;
                r["Reserved4"] = 0;
                r["Protein"] = 0;
                r["SatFat"] = 0;
                r["Sodium"] = 0;
                r["Sugars"] = 0;
                r["TotFat"] = 0;
                r["NDBID"] = 0;
                r["CatID"] = 0;
                r["AttribArchive"] = false;
                r["AttribDelete"] = false;
                r["AttribPrivate"] = false;
                r["AttribUpdate"] = false;
                r["AttribNew"] = true;
                dataset.Foods.Rows.Add(r);

                // Copy over all the items
                while (dr.Read())
                {
                    r = dataset.Foods.NewFoodsRow();
                    int i3;
                    for (i3 = 0; i3 < dr.FieldCount; i3++)
                        r[dr.GetName(i3)] = dr[i3];
                    r["ParentCat"] = customChildCat;
                    if (dr["ChildCat"].Equals((short)0))
                    {
                        r["AttribDelete"] = true;
                        r["AttribUpdate"] = false;
                    }
                    else
                    {
                        r["AttribDelete"] = false;
                        r["AttribUpdate"] = true;
                    }
                    r["AttribArchive"] = false;
                    r["AttribPrivate"] = false;
                    r["AttribUpdate"] = true;
                    r["AttribNew"] = false;
                    ClearNewFoodFields(r);
                    dataset.Foods.Rows.Add(r);
                }
                dr.Close();

                // Save our data
                UpdateAll();
            }
            catch (Exception ex)
            {
                // Closed before the file is moved back, since the OLE DB connection still has the
                // ".old" file open.
                oldConnection.Close();
                File.Delete(dataFilePath);
                File.Move(oldFile, dataFilePath);
                throw new Exception("Error while converting old data file.  Old file restored without conversion. (" + ex.Message + ")", ex);
            }
            // The Jet connection is closed on success here and in the catch on failure.
            oldConnection.Close();
        }


        /// <summary>
        /// Upgrades the open data file in place after saving a one-time ".v3" snapshot. Example:
        /// "Diary.dpd" is saved as "Diary.v3" in the backup folder.
        /// </summary>
        private void ConvertV3FileToV4()
        {
            // The pre-conversion copy is made only once, in the backup folder, so a later run never
            // overwrites the first V3 snapshot with a partly converted file.
            Directory.CreateDirectory(DPProperties.BackupDir);
            string backup = Path.Combine(DPProperties.BackupDir, Path.ChangeExtension(Path.GetFileName(dataFilePath), ".v3"));
            if (!File.Exists(backup))
                File.Copy(dataFilePath, backup);
            // The conversion opens its own SQLite connection on the file, so the shared connection
            // should not be holding it in a transaction.
            ConvertAnyV3FileToV4(dataFilePath);
        }

        /// <summary>
        /// Runs on a temporary copy only, never on the user's open data file.
        /// </summary>
        private void PrepV4FileForV3Device(string path)
        {
            // Works through a private connection on the given path, leaving the shared connection
            // untouched.
            string connStr = "data source=" + path + ";version=3";
            SQLiteConnection conn = new SQLiteConnection(connStr);
            conn.Open();
            SQLiteTransaction tr = conn.BeginTransaction();
            IDbCommand cmd = conn.CreateCommand();
                /* The old read only software did not handle [] for serving information w/
                 * multiple foods in a meal group. Also we truncated the field at 30
                 * characters on import, so some serving descriptions are too long to
                 * fit in the field anyway.   So; keep this for backwards compatibility
                 * and just append the serving description to the name and hope for the
                 * best.  Apologies for the uglyness that happens when the full name
                 *(with added serving info) is more than 30 characters.
                 */
                cmd.CommandText = "UPDATE Foods SET FoodDesc = FoodDesc || ' [' || ServingDesc || ']' WHERE LENGTH(ServingDesc)>1";
                // Example: FoodDesc "Apple" with ServingDesc "1 medium" becomes "Apple [1
                // medium]"; serving texts of one character or less are not appended. This is the
                // reverse of the split in ConvertAnyV3FileToV4.
                cmd.ExecuteNonQuery();
                cmd.CommandText = "UPDATE Meals SET FoodDesc = FoodDesc || ' [' || ServingDesc || ']' WHERE LENGTH(ServingDesc)>1";
                cmd.ExecuteNonQuery();
                tr.Commit();

                /* We need to use the older SQLite DB format to run on CE.  Even though this
                 * forces us use a WAY outdates version of SQLite on the desktop (2.8.17 vs 3.4.x)
                 * or to be worse than outdated (3.6.17) I am forcing my hand
                 */ 
                cmd.CommandText = "PRAGMA legacy_file_format=1;";
                cmd.ExecuteNonQuery();

                /* Blindly run a vacuum to make sure things are cool before copying with
                 * the old format
                 */ 
                cmd.CommandText = "VACUUM";
                cmd.ExecuteNonQuery();

                conn.Close();
        }


        /// <summary>
        /// Upgrades any V3 file at the given path through its own connection: adds modtime and
        /// source columns with indexes, adds ServingDesc to Foods and Meals, then moves bracketed
        /// servings out of FoodDesc. All three steps share one transaction.
        /// </summary>
        private void ConvertAnyV3FileToV4(string path)
        {
            string connStr = "data source=" + path + ";version=3";
            SQLiteConnection conn = new SQLiteConnection(connStr);
            conn.Open();
            SQLiteTransaction tr = conn.BeginTransaction();
            IDbCommand cmd = conn.CreateCommand();

            // Dump in some additional fields to support multi-device syncing
            try
            {
                // ALTER TABLE ADD COLUMN fails with a "duplicate column" error when the column
                // already exists, which the catch below treats as already done.
                cmd.CommandText = "ALTER TABLE RecData ADD COLUMN modtime DATETIME";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX RecData_modtime ON RecData (modtime)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "ALTER TABLE Foods ADD COLUMN modtime DATETIME";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX Foods_modtime ON Foods (modtime)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "ALTER TABLE RecData ADD COLUMN source VARCHAR(255)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX RecData_source ON RecData (source)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "ALTER TABLE Foods ADD COLUMN source VARCHAR(255)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "CREATE INDEX Foods_source ON Foods (source)";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                // A "duplicate" error means this block already ran on the file, which keeps the
                // conversion repeatable; any other error rolls back everything in this call. When
                // the first ALTER fails as a duplicate, the remaining statements in the block are
                // skipped.
                if (!ex.Message.Contains("duplicate"))
                {
                    tr.Rollback();
                    throw ex;
                }
            }

            // Dump in some additional food fields to support better legacy device syncing
            try
            {
                cmd.CommandText = "ALTER TABLE Foods ADD COLUMN ServingDesc VARCHAR(255)";
                cmd.ExecuteNonQuery();
                cmd.CommandText = "ALTER TABLE Meals ADD COLUMN ServingDesc VARCHAR(255)";
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                // Same rule as above: ServingDesc columns already present are accepted, other
                // failures roll back.
                if (!ex.Message.Contains("duplicate"))
                {
                    tr.Rollback();
                    throw ex;
                }
            }

            // Parse out the serving descriptions in [] in the FoodDesc field.
            try
            {
                // Only leaf foods (ChildCat=0) are parsed; group rows keep their names as they
                // are.
                cmd.CommandText = "SELECT FoodDesc, ServingDesc, RecID FROM Foods WHERE FoodDesc LIKE '%[%]%' AND ChildCat=0";
                // Rows are read and updated on the same connection, through a second command that
                // runs while this reader is open.
                IDataReader dr = cmd.ExecuteReader();
                SQLiteCommand cmdUpd = conn.CreateCommand();
                cmdUpd.CommandText = "UPDATE Foods SET FoodDesc=?, ServingDesc=? WHERE RecID=?";
                cmdUpd.Parameters.Add("FoodDesc", DbType.String);
                cmdUpd.Parameters.Add("ServingDesc", DbType.String);
                cmdUpd.Parameters.Add("RecID", DbType.Int32);
                // Prepared once and then reused for every row, with only the parameter values
                // changing.
                cmdUpd.Prepare();
                while (dr.Read())
                {
                    if (!dr[0].Equals(DBNull.Value))
                    {
                        string desc;
                        string srvdesc;
                        int endPos;
                        int startPos;
                        desc = (string)dr[0];
                        // Splits a trailing bracketed serving out of the name, e.g. "Apple [1
                        // medium]" becomes FoodDesc "Apple" and ServingDesc "1 medium". Rows where
                        // ']' comes before '[' or has no '[' are left untouched.
                        endPos = desc.IndexOf("]");
                        if (endPos != -1)
                        {
                            startPos = desc.IndexOf("[");
                            // Requires a '[' and a ']' that comes after it. Example: "Apple []"
                            // has '[' at 6 and ']' at 7, so it passes and splits into "Apple" with
                            // an empty serving.
                            if ((startPos != -1) && ((endPos - startPos) >= 1))
                            {
                                // An existing non-empty ServingDesc wins over the bracket text,
                                // but the bracket is still cut from the name.
                                if (!dr[1].Equals(DBNull.Value) && dr[1].ToString().Length > 0)
                                { // already have a serving string
                                    srvdesc = (string)dr[1];
                                }
                                else
                                {
                                    // Example: "Apple [1 medium]" has '[' at 6 and ']' at 15, so
                                    // Substring(7, 8) gives "1 medium".
                                    srvdesc = desc.Substring(startPos + 1, endPos - startPos - 1);
                                }
                                // Everything from '[' onward is dropped, including any text after
                                // ']', and Trim removes the space that came before the bracket.
                                desc = desc.Substring(0, startPos).Trim();

                                cmdUpd.Parameters[0].Value = desc;
                                cmdUpd.Parameters[1].Value = srvdesc;
                                // The row's RecID, read in the same SELECT, picks which Foods row
                                // is updated.
                                cmdUpd.Parameters[2].Value = dr[2];
                                cmdUpd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                dr.Close();
                // Same split for Meals, keyed by RecKey instead of RecID.
                cmd.CommandText = "SELECT FoodDesc, ServingDesc, RecKey FROM Meals WHERE FoodDesc LIKE '%[%]%' AND ChildCat=0";
                dr = cmd.ExecuteReader();
                cmdUpd.CommandText = "UPDATE Meals SET FoodDesc=?,ServingDesc=? WHERE RecKey=?";
                // The prepared statement is reused, so its parameters must be cleared and rebuilt
                // before the key changes from RecID to RecKey.
                cmdUpd.Parameters.Clear();
                cmdUpd.Parameters.Add("FoodDesc", DbType.String);
                cmdUpd.Parameters.Add("ServingDesc", DbType.String);
                cmdUpd.Parameters.Add("RecKey", DbType.Int32);
                cmdUpd.Prepare();
                // Same parse as the Foods loop: a '[' before ']' is required, and an existing
                // non-empty ServingDesc takes priority over the bracket text.
                while (dr.Read())
                {
                    if (!dr[0].Equals(DBNull.Value))
                    {
                        string desc;
                        string srvdesc;
                        int endPos;
                        int startPos;
                        desc = (string)dr[0];
                        endPos = desc.IndexOf("]");
                        if (endPos != -1)
                        {
                            startPos = desc.IndexOf("[");
                            if ((startPos != -1) && ((endPos - startPos) >= 1))
                            {
                                if (!dr[1].Equals(DBNull.Value) && dr[1].ToString().Length > 0)
                                { // already have a serving string
                                    srvdesc = (string)dr[1];
                                }
                                else
                                {
                                    srvdesc = desc.Substring(startPos + 1, endPos - startPos - 1);
                                }
                                desc = desc.Substring(0, startPos).Trim();

                                cmdUpd.Parameters[0].Value = desc;
                                cmdUpd.Parameters[1].Value = srvdesc;
                                cmdUpd.Parameters[2].Value = dr[2];
                                cmdUpd.ExecuteNonQuery();
                            }
                        }
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                // Any failure while parsing rolls back the whole transaction, including the
                // columns added in the earlier blocks.
                tr.Rollback();
                throw ex;
            }
            // Committed only after all three blocks succeed or are skipped as duplicates; the
            // connection is then closed.
            tr.Commit();
            conn.Close();
        }

        /// <summary>
        /// Reads one preference from the Preferences table of the open file, falling back to a
        /// built-in default when the value is missing or NULL. The shared connection is closed
        /// before returning, even if it was open on entry.
        /// </summary>
        public string GetPref(string pref)
        {
            // Returns null when no file is loaded, not the default.
            if (dataset == null)
                return null;
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            SQLiteCommand cmd = dataConnection.CreateCommand();
            cmd.CommandText = "SELECT PrefName, PrefVal FROM Preferences WHERE PrefName = $pref";
            cmd.Parameters.AddWithValue("$pref", pref);
            IDataReader re = cmd.ExecuteReader();
            string result;
            // A missing or NULL stored value falls back to the built-in default below; unknown
            // names throw.
            if (re.Read() && re["PrefVal"] != System.DBNull.Value)
            {
                // Column 1 is PrefVal, the second column in the SELECT list.
                result = re.GetString(1);
            }
            else if (pref.Equals("DefaultBGUnit"))
                result = "mg/dL";
            else if (pref.Equals("DefaultWeightUnit"))
                result = "lb";
            else if (pref.Equals("DefaultMed"))
                result = "Humalog";
            else if (pref.Equals("DefaultExer"))
                result = "Walking";
            else if (pref.Equals("LowBG"))
                result = "70";
            else if (pref.Equals("HighBG"))
                result = "150";
            else if (pref.Equals("LowTargetBG"))
                result = "80";
            else if (pref.Equals("HighTargetBG"))
                result = "120";
            else if (pref.Equals("ShowBGWarnings"))
                result = "true";
            else if (pref.Equals("ForMealsShow"))
                result = "Carbs";
            else if (pref.Equals("RecalcMeals"))
                result = "true";
            else if (pref.Equals("ReportName"))
                result = ShortName;
            else if (pref.Equals("DataVersion"))
                result = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            else
                throw new Exception("Invalid Pref: "+pref);
            re.Close();
            cmd.Dispose();
            dataConnection.Close();
            return result;
        }

        /// <summary>
        /// Stores one preference in the open file. val must not be null, since its Length is read
        /// before anything is written.
        /// </summary>
        public void SetPref(string pref, string val)
        {
            // Without a loaded file there is nothing to write to, so the call does nothing.
            if (dataset == null)
                return;  // ignore this case, we're calling setpref on create dfeault db entry for example
            // Empty values are not stored, so GetPref keeps returning the built-in default.
            if (val.Length == 0)
                return;  /* don't set prefs w/ nothing, so we get default values on read */
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            SQLiteCommand cmd = dataConnection.CreateCommand();
            // Delete then insert acts as an upsert, keeping at most one row per preference name.
            cmd.CommandText = "DELETE FROM Preferences WHERE PrefName=$pref";
            cmd.Parameters.AddWithValue("$pref", pref);
            cmd.ExecuteNonQuery();
            cmd.CommandText = "INSERT INTO Preferences (PrefName, PrefVal) VALUES ($pref, $val);";
            // The $pref parameter added for the DELETE is still bound, so the INSERT reuses it and
            // only $val is new.
            cmd.Parameters.AddWithValue("$val", val);
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            dataConnection.Close();
        }

        /// <summary>
        /// Lists the short names of the ".dpd" files in the data folder, creating the folder first
        /// if needed; the result is an ArrayList of strings in the order GetFiles returns them.
        /// </summary>
        public static ArrayList FileList()
        {
            ArrayList a = new ArrayList();
            if (!Directory.Exists(DPProperties.DataDir))
            {
                Directory.CreateDirectory(DPProperties.DataDir);
            }
            DirectoryInfo diinfo = new DirectoryInfo(DPProperties.DataDir);
            FileInfo[] files = diinfo.GetFiles("*.dpd");
            string str;
            foreach(FileInfo finfo in files)
            {
                // Drops the 4-character ".dpd" extension to give the short name used by Open.
                str = finfo.Name.Substring(0, finfo.Name.Length - 4);
                a.Add(str);
            }
            return a;
        }

        /// <summary>
        /// The live dataset, not a copy: edits made through it are saved by UpdateAll. Null when
        /// nothing is loaded.
        /// </summary>
        public DPDataSet Dataset
        {
            get { return dataset; }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on an explicit Dispose; the base class finishes
            // the component disposal.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The dataset is owned by this store and is disposed with it.
                if (dataset != null)
                {
                    dataset.Dispose();
                    dataset = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DPDataStore));
            this.oldConnection = new System.Data.OleDb.OleDbConnection();
            this.recDataAdapter = new System.Data.OleDb.OleDbDataAdapter();
            this.oleDbDeleteCommand = new System.Data.OleDb.OleDbCommand();
            this.oleDbInsertCommand = new System.Data.OleDb.OleDbCommand();
            this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand = new System.Data.OleDb.OleDbCommand();
            this.foodsDataAdapter = new System.Data.OleDb.OleDbDataAdapter();
            this.oleDbDeleteCommand2 = new System.Data.OleDb.OleDbCommand();
            this.oleDbInsertCommand2 = new System.Data.OleDb.OleDbCommand();
            this.oleDbSelectCommand2 = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand2 = new System.Data.OleDb.OleDbCommand();
            this.categoriesDataAdapter = new System.Data.OleDb.OleDbDataAdapter();
            this.oleDbDeleteCommand4 = new System.Data.OleDb.OleDbCommand();
            this.oleDbInsertCommand3 = new System.Data.OleDb.OleDbCommand();
            this.oleDbSelectCommand3 = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand4 = new System.Data.OleDb.OleDbCommand();
            this.mealsDataAdapter = new System.Data.OleDb.OleDbDataAdapter();
            this.oleDbDeleteCommand3 = new System.Data.OleDb.OleDbCommand();
            this.oleDbInsertCommand4 = new System.Data.OleDb.OleDbCommand();
            this.oleDbSelectCommand4 = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand3 = new System.Data.OleDb.OleDbCommand();
            this.foodsTableAdapter = new DiabetesPilot.Data.DPDataSetTableAdapters.FoodsTableAdapter();
            this.mealsTableAdapter = new DiabetesPilot.Data.DPDataSetTableAdapters.MealsTableAdapter();
            this.recDataTableAdapter = new DiabetesPilot.Data.DPDataSetTableAdapters.RecDataTableAdapter();
            this.categoriesTableAdapter = new DiabetesPilot.Data.DPDataSetTableAdapters.CategoriesTableAdapter();
            // 
            // recDataAdapter
            // 
            this.recDataAdapter.DeleteCommand = this.oleDbDeleteCommand;
            this.recDataAdapter.InsertCommand = this.oleDbInsertCommand;
            this.recDataAdapter.SelectCommand = this.oleDbSelectCommand1;
            this.recDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "RecData", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("AttribArchive", "AttribArchive"),
                        new System.Data.Common.DataColumnMapping("AttribDelete", "AttribDelete"),
                        new System.Data.Common.DataColumnMapping("AttribNew", "AttribNew"),
                        new System.Data.Common.DataColumnMapping("AttribPrivate", "AttribPrivate"),
                        new System.Data.Common.DataColumnMapping("AttribUpdate", "AttribUpdate"),
                        new System.Data.Common.DataColumnMapping("CatID", "CatID"),
                        new System.Data.Common.DataColumnMapping("Label", "Label"),
                        new System.Data.Common.DataColumnMapping("Note", "Note"),
                        new System.Data.Common.DataColumnMapping("RecID", "RecID"),
                        new System.Data.Common.DataColumnMapping("RecPos", "RecPos"),
                        new System.Data.Common.DataColumnMapping("Time", "Time"),
                        new System.Data.Common.DataColumnMapping("Type", "Type"),
                        new System.Data.Common.DataColumnMapping("Value", "Value"),
                        new System.Data.Common.DataColumnMapping("CatName", "CatName"),
                        new System.Data.Common.DataColumnMapping("SortOrder", "SortOrder")})});
            this.recDataAdapter.UpdateCommand = this.oleDbUpdateCommand;
            // 
            // oleDbDeleteCommand
            // 
            this.oleDbDeleteCommand.CommandText = resources.GetString("oleDbDeleteCommand.CommandText");
            this.oleDbDeleteCommand.Connection = this.oldConnection;
            this.oleDbDeleteCommand.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("IsNull_AttribArchive", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribArchive", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribArchive", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribArchive", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribDelete", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribDelete", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribDelete", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribDelete", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribNew", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribNew", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribNew", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribNew", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribPrivate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribPrivate", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribPrivate", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribUpdate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribUpdate", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribUpdate", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_CatID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_CatID", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Label", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Label", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Label", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Label", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Note", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Note", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Note", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Note", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_RecID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_RecPos", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecPos", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_RecPos", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecPos", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Time", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Time", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Time", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "Time", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Type", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Type", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Type", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Type", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Value", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Value", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Value", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Value", System.Data.DataRowVersion.Original, false, null)});
            // 
            // oleDbInsertCommand
            // 
            this.oleDbInsertCommand.CommandText = resources.GetString("oleDbInsertCommand.CommandText");
            this.oleDbInsertCommand.Connection = this.oldConnection;
            this.oleDbInsertCommand.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("AttribArchive", System.Data.OleDb.OleDbType.Boolean, 0, "AttribArchive"),
            new System.Data.OleDb.OleDbParameter("AttribDelete", System.Data.OleDb.OleDbType.Boolean, 0, "AttribDelete"),
            new System.Data.OleDb.OleDbParameter("AttribNew", System.Data.OleDb.OleDbType.Boolean, 0, "AttribNew"),
            new System.Data.OleDb.OleDbParameter("AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 0, "AttribPrivate"),
            new System.Data.OleDb.OleDbParameter("AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 0, "AttribUpdate"),
            new System.Data.OleDb.OleDbParameter("CatID", System.Data.OleDb.OleDbType.SmallInt, 0, "CatID"),
            new System.Data.OleDb.OleDbParameter("Label", System.Data.OleDb.OleDbType.VarWChar, 0, "Label"),
            new System.Data.OleDb.OleDbParameter("Note", System.Data.OleDb.OleDbType.VarWChar, 0, "Note"),
            new System.Data.OleDb.OleDbParameter("RecID", System.Data.OleDb.OleDbType.Integer, 0, "RecID"),
            new System.Data.OleDb.OleDbParameter("RecPos", System.Data.OleDb.OleDbType.Integer, 0, "RecPos"),
            new System.Data.OleDb.OleDbParameter("Time", System.Data.OleDb.OleDbType.Date, 0, "Time"),
            new System.Data.OleDb.OleDbParameter("Type", System.Data.OleDb.OleDbType.VarWChar, 0, "Type"),
            new System.Data.OleDb.OleDbParameter("Value", System.Data.OleDb.OleDbType.Double, 0, "Value")});
            // 
            // oleDbSelectCommand1
            // 
            this.oleDbSelectCommand1.CommandText = resources.GetString("oleDbSelectCommand1.CommandText");
            this.oleDbSelectCommand1.Connection = this.oldConnection;
            // 
            // oleDbUpdateCommand
            // 
            this.oleDbUpdateCommand.CommandText = resources.GetString("oleDbUpdateCommand.CommandText");
            this.oleDbUpdateCommand.Connection = this.oldConnection;
            this.oleDbUpdateCommand.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("AttribArchive", System.Data.OleDb.OleDbType.Boolean, 0, "AttribArchive"),
            new System.Data.OleDb.OleDbParameter("AttribDelete", System.Data.OleDb.OleDbType.Boolean, 0, "AttribDelete"),
            new System.Data.OleDb.OleDbParameter("AttribNew", System.Data.OleDb.OleDbType.Boolean, 0, "AttribNew"),
            new System.Data.OleDb.OleDbParameter("AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 0, "AttribPrivate"),
            new System.Data.OleDb.OleDbParameter("AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 0, "AttribUpdate"),
            new System.Data.OleDb.OleDbParameter("CatID", System.Data.OleDb.OleDbType.SmallInt, 0, "CatID"),
            new System.Data.OleDb.OleDbParameter("Label", System.Data.OleDb.OleDbType.VarWChar, 0, "Label"),
            new System.Data.OleDb.OleDbParameter("Note", System.Data.OleDb.OleDbType.VarWChar, 0, "Note"),
            new System.Data.OleDb.OleDbParameter("RecID", System.Data.OleDb.OleDbType.Integer, 0, "RecID"),
            new System.Data.OleDb.OleDbParameter("RecPos", System.Data.OleDb.OleDbType.Integer, 0, "RecPos"),
            new System.Data.OleDb.OleDbParameter("Time", System.Data.OleDb.OleDbType.Date, 0, "Time"),
            new System.Data.OleDb.OleDbParameter("Type", System.Data.OleDb.OleDbType.VarWChar, 0, "Type"),
            new System.Data.OleDb.OleDbParameter("Value", System.Data.OleDb.OleDbType.Double, 0, "Value"),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribArchive", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribArchive", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribArchive", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribArchive", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribDelete", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribDelete", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribDelete", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribDelete", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribNew", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribNew", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribNew", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribNew", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribPrivate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribPrivate", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribPrivate", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_AttribUpdate", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribUpdate", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 0, System.Data.ParameterDirection.Input, 0, 0, "AttribUpdate", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_CatID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_CatID", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Label", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Label", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Label", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Label", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Note", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Note", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Note", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Note", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_RecID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_RecPos", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecPos", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_RecPos", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecPos", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Time", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Time", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Time", System.Data.OleDb.OleDbType.Date, 0, System.Data.ParameterDirection.Input, 0, 0, "Time", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Type", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Type", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Type", System.Data.OleDb.OleDbType.VarWChar, 0, System.Data.ParameterDirection.Input, 0, 0, "Type", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("IsNull_Value", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "Value", System.Data.DataRowVersion.Original, true, null),
            new System.Data.OleDb.OleDbParameter("Original_Value", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Value", System.Data.DataRowVersion.Original, false, null)});
            // 
            // foodsDataAdapter
            // 
            this.foodsDataAdapter.DeleteCommand = this.oleDbDeleteCommand2;
            this.foodsDataAdapter.InsertCommand = this.oleDbInsertCommand2;
            this.foodsDataAdapter.SelectCommand = this.oleDbSelectCommand2;
            this.foodsDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Foods", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("AttribArchive", "AttribArchive"),
                        new System.Data.Common.DataColumnMapping("AttribDelete", "AttribDelete"),
                        new System.Data.Common.DataColumnMapping("AttribNew", "AttribNew"),
                        new System.Data.Common.DataColumnMapping("AttribPrivate", "AttribPrivate"),
                        new System.Data.Common.DataColumnMapping("AttribUpdate", "AttribUpdate"),
                        new System.Data.Common.DataColumnMapping("Calories", "Calories"),
                        new System.Data.Common.DataColumnMapping("Carbs", "Carbs"),
                        new System.Data.Common.DataColumnMapping("CatID", "CatID"),
                        new System.Data.Common.DataColumnMapping("ChildCat", "ChildCat"),
                        new System.Data.Common.DataColumnMapping("Cholesterol", "Cholesterol"),
                        new System.Data.Common.DataColumnMapping("FatCal", "FatCal"),
                        new System.Data.Common.DataColumnMapping("Fiber", "Fiber"),
                        new System.Data.Common.DataColumnMapping("FoodDesc", "FoodDesc"),
                        new System.Data.Common.DataColumnMapping("NDBID", "NDBID"),
                        new System.Data.Common.DataColumnMapping("ParentCat", "ParentCat"),
                        new System.Data.Common.DataColumnMapping("Protein", "Protein"),
                        new System.Data.Common.DataColumnMapping("RecID", "RecID"),
                        new System.Data.Common.DataColumnMapping("RecPos", "RecPos"),
                        new System.Data.Common.DataColumnMapping("Reserved1", "Reserved1"),
                        new System.Data.Common.DataColumnMapping("Reserved2", "Reserved2"),
                        new System.Data.Common.DataColumnMapping("Reserved3", "Reserved3"),
                        new System.Data.Common.DataColumnMapping("Reserved4", "Reserved4"),
                        new System.Data.Common.DataColumnMapping("SatFat", "SatFat"),
                        new System.Data.Common.DataColumnMapping("Sodium", "Sodium"),
                        new System.Data.Common.DataColumnMapping("Sugars", "Sugars"),
                        new System.Data.Common.DataColumnMapping("TotFat", "TotFat")})});
            this.foodsDataAdapter.UpdateCommand = this.oleDbUpdateCommand2;
            // 
            // oleDbDeleteCommand2
            // 
            this.oleDbDeleteCommand2.CommandText = resources.GetString("oleDbDeleteCommand2.CommandText");
            this.oleDbDeleteCommand2.Connection = this.oldConnection;
            this.oleDbDeleteCommand2.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("Original_RecID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribArchive", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "AttribArchive", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribDelete", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "AttribDelete", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribNew", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "AttribNew", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "AttribPrivate", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "AttribUpdate", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Calories", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Calories", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Calories1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Calories", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Carbs", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Carbs", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Carbs1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Carbs", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatID", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatID1", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ChildCat", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ChildCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ChildCat1", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ChildCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Cholesterol", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Cholesterol", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Cholesterol1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Cholesterol", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FatCal", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "FatCal", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FatCal1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "FatCal", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Fiber", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Fiber", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Fiber1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Fiber", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FoodDesc", System.Data.OleDb.OleDbType.VarWChar, 254, System.Data.ParameterDirection.Input, 0, 0, "FoodDesc", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FoodDesc1", System.Data.OleDb.OleDbType.VarWChar, 254, System.Data.ParameterDirection.Input, 0, 0, "FoodDesc", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_NDBID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NDBID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_NDBID1", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NDBID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ParentCat", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ParentCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ParentCat1", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ParentCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Protein", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Protein", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Protein1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Protein", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_RecPos", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecPos", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_RecPos1", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecPos", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved1", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved11", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved1", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved2", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved2", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved21", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved2", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved3", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved3", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved31", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved3", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved4", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved4", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved41", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved4", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SatFat", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "SatFat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SatFat1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "SatFat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sodium", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sodium", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sodium1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sodium", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sugars", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sugars", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sugars1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sugars", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_TotFat", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "TotFat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_TotFat1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "TotFat", System.Data.DataRowVersion.Original, false, null)});
            // 
            // oleDbInsertCommand2
            // 
            this.oleDbInsertCommand2.CommandText = resources.GetString("oleDbInsertCommand2.CommandText");
            this.oleDbInsertCommand2.Connection = this.oldConnection;
            this.oleDbInsertCommand2.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("AttribArchive", System.Data.OleDb.OleDbType.Boolean, 2, "AttribArchive"),
            new System.Data.OleDb.OleDbParameter("AttribDelete", System.Data.OleDb.OleDbType.Boolean, 2, "AttribDelete"),
            new System.Data.OleDb.OleDbParameter("AttribNew", System.Data.OleDb.OleDbType.Boolean, 2, "AttribNew"),
            new System.Data.OleDb.OleDbParameter("AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 2, "AttribPrivate"),
            new System.Data.OleDb.OleDbParameter("AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 2, "AttribUpdate"),
            new System.Data.OleDb.OleDbParameter("Calories", System.Data.OleDb.OleDbType.Double, 0, "Calories"),
            new System.Data.OleDb.OleDbParameter("Carbs", System.Data.OleDb.OleDbType.Double, 0, "Carbs"),
            new System.Data.OleDb.OleDbParameter("CatID", System.Data.OleDb.OleDbType.SmallInt, 0, "CatID"),
            new System.Data.OleDb.OleDbParameter("ChildCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ChildCat"),
            new System.Data.OleDb.OleDbParameter("Cholesterol", System.Data.OleDb.OleDbType.Double, 0, "Cholesterol"),
            new System.Data.OleDb.OleDbParameter("FatCal", System.Data.OleDb.OleDbType.Double, 0, "FatCal"),
            new System.Data.OleDb.OleDbParameter("Fiber", System.Data.OleDb.OleDbType.Double, 0, "Fiber"),
            new System.Data.OleDb.OleDbParameter("FoodDesc", System.Data.OleDb.OleDbType.VarWChar, 254, "FoodDesc"),
            new System.Data.OleDb.OleDbParameter("NDBID", System.Data.OleDb.OleDbType.Integer, 0, "NDBID"),
            new System.Data.OleDb.OleDbParameter("ParentCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ParentCat"),
            new System.Data.OleDb.OleDbParameter("Protein", System.Data.OleDb.OleDbType.Double, 0, "Protein"),
            new System.Data.OleDb.OleDbParameter("RecPos", System.Data.OleDb.OleDbType.Integer, 0, "RecPos"),
            new System.Data.OleDb.OleDbParameter("Reserved1", System.Data.OleDb.OleDbType.Double, 0, "Reserved1"),
            new System.Data.OleDb.OleDbParameter("Reserved2", System.Data.OleDb.OleDbType.Double, 0, "Reserved2"),
            new System.Data.OleDb.OleDbParameter("Reserved3", System.Data.OleDb.OleDbType.Double, 0, "Reserved3"),
            new System.Data.OleDb.OleDbParameter("Reserved4", System.Data.OleDb.OleDbType.Double, 0, "Reserved4"),
            new System.Data.OleDb.OleDbParameter("SatFat", System.Data.OleDb.OleDbType.Double, 0, "SatFat"),
            new System.Data.OleDb.OleDbParameter("Sodium", System.Data.OleDb.OleDbType.Double, 0, "Sodium"),
            new System.Data.OleDb.OleDbParameter("Sugars", System.Data.OleDb.OleDbType.Double, 0, "Sugars"),
            new System.Data.OleDb.OleDbParameter("TotFat", System.Data.OleDb.OleDbType.Double, 0, "TotFat"),
            new System.Data.OleDb.OleDbParameter("RecID", System.Data.OleDb.OleDbType.Integer, 0, "RecID")});
            // 
            // oleDbSelectCommand2
            // 
            this.oleDbSelectCommand2.CommandText = resources.GetString("oleDbSelectCommand2.CommandText");
            this.oleDbSelectCommand2.Connection = this.oldConnection;
            // 
            // oleDbUpdateCommand2
            // 
            this.oleDbUpdateCommand2.CommandText = resources.GetString("oleDbUpdateCommand2.CommandText");
            this.oleDbUpdateCommand2.Connection = this.oldConnection;
            this.oleDbUpdateCommand2.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("AttribArchive", System.Data.OleDb.OleDbType.Boolean, 2, "AttribArchive"),
            new System.Data.OleDb.OleDbParameter("AttribDelete", System.Data.OleDb.OleDbType.Boolean, 2, "AttribDelete"),
            new System.Data.OleDb.OleDbParameter("AttribNew", System.Data.OleDb.OleDbType.Boolean, 2, "AttribNew"),
            new System.Data.OleDb.OleDbParameter("AttribPrivate", System.Data.OleDb.OleDbType.Boolean, 2, "AttribPrivate"),
            new System.Data.OleDb.OleDbParameter("AttribUpdate", System.Data.OleDb.OleDbType.Boolean, 2, "AttribUpdate"),
            new System.Data.OleDb.OleDbParameter("Calories", System.Data.OleDb.OleDbType.Double, 0, "Calories"),
            new System.Data.OleDb.OleDbParameter("Carbs", System.Data.OleDb.OleDbType.Double, 0, "Carbs"),
            new System.Data.OleDb.OleDbParameter("CatID", System.Data.OleDb.OleDbType.SmallInt, 0, "CatID"),
            new System.Data.OleDb.OleDbParameter("ChildCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ChildCat"),
            new System.Data.OleDb.OleDbParameter("Cholesterol", System.Data.OleDb.OleDbType.Double, 0, "Cholesterol"),
            new System.Data.OleDb.OleDbParameter("FatCal", System.Data.OleDb.OleDbType.Double, 0, "FatCal"),
            new System.Data.OleDb.OleDbParameter("Fiber", System.Data.OleDb.OleDbType.Double, 0, "Fiber"),
            new System.Data.OleDb.OleDbParameter("FoodDesc", System.Data.OleDb.OleDbType.VarWChar, 254, "FoodDesc"),
            new System.Data.OleDb.OleDbParameter("NDBID", System.Data.OleDb.OleDbType.Integer, 0, "NDBID"),
            new System.Data.OleDb.OleDbParameter("ParentCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ParentCat"),
            new System.Data.OleDb.OleDbParameter("Protein", System.Data.OleDb.OleDbType.Double, 0, "Protein"),
            new System.Data.OleDb.OleDbParameter("RecPos", System.Data.OleDb.OleDbType.Integer, 0, "RecPos"),
            new System.Data.OleDb.OleDbParameter("Reserved1", System.Data.OleDb.OleDbType.Double, 0, "Reserved1"),
            new System.Data.OleDb.OleDbParameter("Reserved2", System.Data.OleDb.OleDbType.Double, 0, "Reserved2"),
            new System.Data.OleDb.OleDbParameter("Reserved3", System.Data.OleDb.OleDbType.Double, 0, "Reserved3"),
            new System.Data.OleDb.OleDbParameter("Reserved4", System.Data.OleDb.OleDbType.Double, 0, "Reserved4"),
            new System.Data.OleDb.OleDbParameter("SatFat", System.Data.OleDb.OleDbType.Double, 0, "SatFat"),
            new System.Data.OleDb.OleDbParameter("Sodium", System.Data.OleDb.OleDbType.Double, 0, "Sodium"),
            new System.Data.OleDb.OleDbParameter("Sugars", System.Data.OleDb.OleDbType.Double, 0, "Sugars"),
            new System.Data.OleDb.OleDbParameter("TotFat", System.Data.OleDb.OleDbType.Double, 0, "TotFat"),
            new System.Data.OleDb.OleDbParameter("RecID", System.Data.OleDb.OleDbType.Integer, 0, "RecID"),
            new System.Data.OleDb.OleDbParameter("Original_RecID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecID", System.Data.DataRowVersion.Original, false, null)});
            // 
            // categoriesDataAdapter
            // 
            this.categoriesDataAdapter.DeleteCommand = this.oleDbDeleteCommand4;
            this.categoriesDataAdapter.InsertCommand = this.oleDbInsertCommand3;
            this.categoriesDataAdapter.SelectCommand = this.oleDbSelectCommand3;
            this.categoriesDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Categories", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("CatChanged", "CatChanged"),
                        new System.Data.Common.DataColumnMapping("CatID", "CatID"),
                        new System.Data.Common.DataColumnMapping("CatName", "CatName"),
                        new System.Data.Common.DataColumnMapping("SortOrder", "SortOrder")})});
            this.categoriesDataAdapter.UpdateCommand = this.oleDbUpdateCommand4;
            // 
            // oleDbDeleteCommand4
            // 
            this.oleDbDeleteCommand4.CommandText = "DELETE FROM Categories WHERE (CatID = ?) AND (CatChanged = ?) AND (CatName = ? OR" +
                " ? IS NULL AND CatName IS NULL) AND (SortOrder = ? OR ? IS NULL AND SortOrder I" +
                "S NULL)";
            this.oleDbDeleteCommand4.Connection = this.oldConnection;
            this.oleDbDeleteCommand4.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("Original_CatID", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatChanged", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "CatChanged", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatName", System.Data.OleDb.OleDbType.VarWChar, 20, System.Data.ParameterDirection.Input, 0, 0, "CatName", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatName1", System.Data.OleDb.OleDbType.VarWChar, 20, System.Data.ParameterDirection.Input, 0, 0, "CatName", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SortOrder", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SortOrder", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SortOrder1", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SortOrder", System.Data.DataRowVersion.Original, false, null)});
            // 
            // oleDbInsertCommand3
            // 
            this.oleDbInsertCommand3.CommandText = "INSERT INTO Categories(CatChanged, CatID, CatName, SortOrder) VALUES (?, ?, ?, ?)" +
                "";
            this.oleDbInsertCommand3.Connection = this.oldConnection;
            this.oleDbInsertCommand3.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("CatChanged", System.Data.OleDb.OleDbType.Boolean, 2, "CatChanged"),
            new System.Data.OleDb.OleDbParameter("CatID", System.Data.OleDb.OleDbType.SmallInt, 0, "CatID"),
            new System.Data.OleDb.OleDbParameter("CatName", System.Data.OleDb.OleDbType.VarWChar, 20, "CatName"),
            new System.Data.OleDb.OleDbParameter("SortOrder", System.Data.OleDb.OleDbType.Integer, 0, "SortOrder")});
            // 
            // oleDbSelectCommand3
            // 
            this.oleDbSelectCommand3.CommandText = "SELECT CatChanged, CatID, CatName, SortOrder FROM Categories";
            this.oleDbSelectCommand3.Connection = this.oldConnection;
            // 
            // oleDbUpdateCommand4
            // 
            this.oleDbUpdateCommand4.CommandText = resources.GetString("oleDbUpdateCommand4.CommandText");
            this.oleDbUpdateCommand4.Connection = this.oldConnection;
            this.oleDbUpdateCommand4.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("CatChanged", System.Data.OleDb.OleDbType.Boolean, 2, "CatChanged"),
            new System.Data.OleDb.OleDbParameter("CatID", System.Data.OleDb.OleDbType.SmallInt, 0, "CatID"),
            new System.Data.OleDb.OleDbParameter("CatName", System.Data.OleDb.OleDbType.VarWChar, 20, "CatName"),
            new System.Data.OleDb.OleDbParameter("SortOrder", System.Data.OleDb.OleDbType.Integer, 0, "SortOrder"),
            new System.Data.OleDb.OleDbParameter("Original_CatID", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "CatID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatChanged", System.Data.OleDb.OleDbType.Boolean, 2, System.Data.ParameterDirection.Input, 0, 0, "CatChanged", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatName", System.Data.OleDb.OleDbType.VarWChar, 20, System.Data.ParameterDirection.Input, 0, 0, "CatName", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_CatName1", System.Data.OleDb.OleDbType.VarWChar, 20, System.Data.ParameterDirection.Input, 0, 0, "CatName", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SortOrder", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SortOrder", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SortOrder1", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "SortOrder", System.Data.DataRowVersion.Original, false, null)});
            // 
            // mealsDataAdapter
            // 
            this.mealsDataAdapter.DeleteCommand = this.oleDbDeleteCommand3;
            this.mealsDataAdapter.InsertCommand = this.oleDbInsertCommand4;
            this.mealsDataAdapter.SelectCommand = this.oleDbSelectCommand4;
            this.mealsDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "Meals", new System.Data.Common.DataColumnMapping[] {
                        new System.Data.Common.DataColumnMapping("Calories", "Calories"),
                        new System.Data.Common.DataColumnMapping("Carbs", "Carbs"),
                        new System.Data.Common.DataColumnMapping("ChildCat", "ChildCat"),
                        new System.Data.Common.DataColumnMapping("Cholesterol", "Cholesterol"),
                        new System.Data.Common.DataColumnMapping("FatCal", "FatCal"),
                        new System.Data.Common.DataColumnMapping("Fiber", "Fiber"),
                        new System.Data.Common.DataColumnMapping("FoodDesc", "FoodDesc"),
                        new System.Data.Common.DataColumnMapping("NDBID", "NDBID"),
                        new System.Data.Common.DataColumnMapping("ParentCat", "ParentCat"),
                        new System.Data.Common.DataColumnMapping("Protein", "Protein"),
                        new System.Data.Common.DataColumnMapping("RecID", "RecID"),
                        new System.Data.Common.DataColumnMapping("RecKey", "RecKey"),
                        new System.Data.Common.DataColumnMapping("Reserved1", "Reserved1"),
                        new System.Data.Common.DataColumnMapping("Reserved2", "Reserved2"),
                        new System.Data.Common.DataColumnMapping("Reserved3", "Reserved3"),
                        new System.Data.Common.DataColumnMapping("Reserved4", "Reserved4"),
                        new System.Data.Common.DataColumnMapping("SatFat", "SatFat"),
                        new System.Data.Common.DataColumnMapping("Servings", "Servings"),
                        new System.Data.Common.DataColumnMapping("Sodium", "Sodium"),
                        new System.Data.Common.DataColumnMapping("Sugars", "Sugars"),
                        new System.Data.Common.DataColumnMapping("TotFat", "TotFat")})});
            this.mealsDataAdapter.UpdateCommand = this.oleDbUpdateCommand3;
            // 
            // oleDbDeleteCommand3
            // 
            this.oleDbDeleteCommand3.CommandText = resources.GetString("oleDbDeleteCommand3.CommandText");
            this.oleDbDeleteCommand3.Connection = this.oldConnection;
            this.oleDbDeleteCommand3.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("Original_RecKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecKey", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Calories", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Calories", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Calories1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Calories", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Carbs", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Carbs", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Carbs1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Carbs", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ChildCat", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ChildCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ChildCat1", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ChildCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Cholesterol", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Cholesterol", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Cholesterol1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Cholesterol", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FatCal", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "FatCal", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FatCal1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "FatCal", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Fiber", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Fiber", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Fiber1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Fiber", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FoodDesc", System.Data.OleDb.OleDbType.VarWChar, 254, System.Data.ParameterDirection.Input, 0, 0, "FoodDesc", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_FoodDesc1", System.Data.OleDb.OleDbType.VarWChar, 254, System.Data.ParameterDirection.Input, 0, 0, "FoodDesc", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_NDBID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NDBID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_NDBID1", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "NDBID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ParentCat", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ParentCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_ParentCat1", System.Data.OleDb.OleDbType.SmallInt, 0, System.Data.ParameterDirection.Input, 0, 0, "ParentCat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Protein", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Protein", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Protein1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Protein", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_RecID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_RecID1", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecID", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved1", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved11", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved1", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved2", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved2", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved21", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved2", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved3", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved3", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved31", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved3", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved4", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved4", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Reserved41", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Reserved4", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SatFat", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "SatFat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_SatFat1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "SatFat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Servings", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Servings", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Servings1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Servings", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sodium", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sodium", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sodium1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sodium", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sugars", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sugars", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_Sugars1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "Sugars", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_TotFat", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "TotFat", System.Data.DataRowVersion.Original, false, null),
            new System.Data.OleDb.OleDbParameter("Original_TotFat1", System.Data.OleDb.OleDbType.Double, 0, System.Data.ParameterDirection.Input, 0, 0, "TotFat", System.Data.DataRowVersion.Original, false, null)});
            // 
            // oleDbInsertCommand4
            // 
            this.oleDbInsertCommand4.CommandText = resources.GetString("oleDbInsertCommand4.CommandText");
            this.oleDbInsertCommand4.Connection = this.oldConnection;
            this.oleDbInsertCommand4.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("Calories", System.Data.OleDb.OleDbType.Double, 0, "Calories"),
            new System.Data.OleDb.OleDbParameter("Carbs", System.Data.OleDb.OleDbType.Double, 0, "Carbs"),
            new System.Data.OleDb.OleDbParameter("ChildCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ChildCat"),
            new System.Data.OleDb.OleDbParameter("Cholesterol", System.Data.OleDb.OleDbType.Double, 0, "Cholesterol"),
            new System.Data.OleDb.OleDbParameter("FatCal", System.Data.OleDb.OleDbType.Double, 0, "FatCal"),
            new System.Data.OleDb.OleDbParameter("Fiber", System.Data.OleDb.OleDbType.Double, 0, "Fiber"),
            new System.Data.OleDb.OleDbParameter("FoodDesc", System.Data.OleDb.OleDbType.VarWChar, 254, "FoodDesc"),
            new System.Data.OleDb.OleDbParameter("NDBID", System.Data.OleDb.OleDbType.Integer, 0, "NDBID"),
            new System.Data.OleDb.OleDbParameter("ParentCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ParentCat"),
            new System.Data.OleDb.OleDbParameter("Protein", System.Data.OleDb.OleDbType.Double, 0, "Protein"),
            new System.Data.OleDb.OleDbParameter("RecID", System.Data.OleDb.OleDbType.Integer, 0, "RecID"),
            new System.Data.OleDb.OleDbParameter("Reserved1", System.Data.OleDb.OleDbType.Double, 0, "Reserved1"),
            new System.Data.OleDb.OleDbParameter("Reserved2", System.Data.OleDb.OleDbType.Double, 0, "Reserved2"),
            new System.Data.OleDb.OleDbParameter("Reserved3", System.Data.OleDb.OleDbType.Double, 0, "Reserved3"),
            new System.Data.OleDb.OleDbParameter("Reserved4", System.Data.OleDb.OleDbType.Double, 0, "Reserved4"),
            new System.Data.OleDb.OleDbParameter("SatFat", System.Data.OleDb.OleDbType.Double, 0, "SatFat"),
            new System.Data.OleDb.OleDbParameter("Servings", System.Data.OleDb.OleDbType.Double, 0, "Servings"),
            new System.Data.OleDb.OleDbParameter("Sodium", System.Data.OleDb.OleDbType.Double, 0, "Sodium"),
            new System.Data.OleDb.OleDbParameter("Sugars", System.Data.OleDb.OleDbType.Double, 0, "Sugars"),
            new System.Data.OleDb.OleDbParameter("TotFat", System.Data.OleDb.OleDbType.Double, 0, "TotFat"),
            new System.Data.OleDb.OleDbParameter("RecKey", System.Data.OleDb.OleDbType.Integer, 0, "RecKey")});
            // 
            // oleDbSelectCommand4
            // 
            this.oleDbSelectCommand4.CommandText = resources.GetString("oleDbSelectCommand4.CommandText");
            this.oleDbSelectCommand4.Connection = this.oldConnection;
            // 
            // oleDbUpdateCommand3
            // 
            this.oleDbUpdateCommand3.CommandText = resources.GetString("oleDbUpdateCommand3.CommandText");
            this.oleDbUpdateCommand3.Connection = this.oldConnection;
            this.oleDbUpdateCommand3.Parameters.AddRange(new System.Data.OleDb.OleDbParameter[] {
            new System.Data.OleDb.OleDbParameter("Calories", System.Data.OleDb.OleDbType.Double, 0, "Calories"),
            new System.Data.OleDb.OleDbParameter("Carbs", System.Data.OleDb.OleDbType.Double, 0, "Carbs"),
            new System.Data.OleDb.OleDbParameter("ChildCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ChildCat"),
            new System.Data.OleDb.OleDbParameter("Cholesterol", System.Data.OleDb.OleDbType.Double, 0, "Cholesterol"),
            new System.Data.OleDb.OleDbParameter("FatCal", System.Data.OleDb.OleDbType.Double, 0, "FatCal"),
            new System.Data.OleDb.OleDbParameter("Fiber", System.Data.OleDb.OleDbType.Double, 0, "Fiber"),
            new System.Data.OleDb.OleDbParameter("FoodDesc", System.Data.OleDb.OleDbType.VarWChar, 254, "FoodDesc"),
            new System.Data.OleDb.OleDbParameter("NDBID", System.Data.OleDb.OleDbType.Integer, 0, "NDBID"),
            new System.Data.OleDb.OleDbParameter("ParentCat", System.Data.OleDb.OleDbType.SmallInt, 0, "ParentCat"),
            new System.Data.OleDb.OleDbParameter("Protein", System.Data.OleDb.OleDbType.Double, 0, "Protein"),
            new System.Data.OleDb.OleDbParameter("RecID", System.Data.OleDb.OleDbType.Integer, 0, "RecID"),
            new System.Data.OleDb.OleDbParameter("Reserved1", System.Data.OleDb.OleDbType.Double, 0, "Reserved1"),
            new System.Data.OleDb.OleDbParameter("Reserved2", System.Data.OleDb.OleDbType.Double, 0, "Reserved2"),
            new System.Data.OleDb.OleDbParameter("Reserved3", System.Data.OleDb.OleDbType.Double, 0, "Reserved3"),
            new System.Data.OleDb.OleDbParameter("Reserved4", System.Data.OleDb.OleDbType.Double, 0, "Reserved4"),
            new System.Data.OleDb.OleDbParameter("SatFat", System.Data.OleDb.OleDbType.Double, 0, "SatFat"),
            new System.Data.OleDb.OleDbParameter("Servings", System.Data.OleDb.OleDbType.Double, 0, "Servings"),
            new System.Data.OleDb.OleDbParameter("Sodium", System.Data.OleDb.OleDbType.Double, 0, "Sodium"),
            new System.Data.OleDb.OleDbParameter("Sugars", System.Data.OleDb.OleDbType.Double, 0, "Sugars"),
            new System.Data.OleDb.OleDbParameter("TotFat", System.Data.OleDb.OleDbType.Double, 0, "TotFat"),
            new System.Data.OleDb.OleDbParameter("Original_RecKey", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, 0, 0, "RecKey", System.Data.DataRowVersion.Original, false, null)});
            // 
            // foodsTableAdapter
            // 
            this.foodsTableAdapter.ClearBeforeFill = true;
            // 
            // mealsTableAdapter
            // 
            this.mealsTableAdapter.ClearBeforeFill = true;
            // 
            // recDataTableAdapter
            // 
            this.recDataTableAdapter.ClearBeforeFill = true;
            // 
            // categoriesTableAdapter
            // 
            this.categoriesTableAdapter.ClearBeforeFill = true;

        }
        #endregion


        /// <summary>
        /// Takes or re-takes the per-file lock. The mutex is created on the first call and reused
        /// afterwards, so a second call on the same thread returns true, since a Mutex can be
        /// re-entered by the thread that owns it.
        /// </summary>
        public bool GetLock(string name)
        {
            // A null name takes no lock and reports success.
            if (name == null)
                return true;
            if (fileMutex == null)
            {
                // Mutex names are case sensitive
                fileMutex = new Mutex(false ,"{D0F94A07-C7F0-43b9-ADE5-1F83A36C3EB4}"+name);
            }
            // Waits at most one second; false means another process holds this file and Open gives
            // up without loading.
            return fileMutex.WaitOne(1000, false);
        }

        /// <summary>
        /// Releases one hold on the mutex without closing it. ReleaseMutex throws if the calling
        /// thread does not own the mutex, so this must run on the thread that took the lock.
        /// </summary>
        public void ReleaseLock()
        {
            if (fileMutex == null)
                return;
            fileMutex.ReleaseMutex();
        }



        /// <summary>
        /// Handlers run synchronously on the caller's thread before this method returns.
        /// </summary>
        public void PostDatasetChange()
        {
            if (DatasetChanged != null)
                DatasetChanged(this, new EventArgs());
        }

        /// <summary>
        /// Acts on the file only: the in-memory Meals table keeps the removed rows until it is
        /// refilled.
        /// </summary>
        public void CleanMealsTable()
        {
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            IDbCommand cmd = dataConnection.CreateCommand();
            // Removes meal rows whose RecID no longer matches a Food record.
            cmd.CommandText = "DELETE FROM Meals WHERE RecID NOT IN (SELECT RecID FROM RecData WHERE Type='Food')";
            cmd.ExecuteNonQuery();
            dataConnection.Close();
        }

        /// <summary>
        /// Cleans the file with direct SQL, then removes duplicate foods in memory and saves them.
        /// Requires a loaded dataset; the SQL edits are not reloaded into the dataset.
        /// </summary>
        public void Repair()
        {
            // clean unused meals
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            IDbCommand cmd = dataConnection.CreateCommand();
            cmd.CommandText = "DELETE FROM Meals WHERE RecID NOT IN (SELECT RecID FROM RecData WHERE Type='Food')";
            cmd.ExecuteNonQuery();
            // Rewrites TimeField through datetime() so every value has the same text form.
            cmd.CommandText = "UPDATE RecData Set TimeField=datetime(TimeField)";
            cmd.ExecuteNonQuery();
            // Removes empty " []" serving suffixes left in names.
            cmd.CommandText = "UPDATE Foods SET FoodDesc=replace(FoodDesc,' []','')";
            cmd.ExecuteNonQuery();
            cmd.CommandText = "UPDATE Meals SET FoodDesc=replace(FoodDesc,' []','')";
            cmd.ExecuteNonQuery();
            // The duplicate check runs on the in-memory Foods table, which still shows the names
            // before the " []" cleanup above.
            DataView sview = new DataView(dataset.Foods);
            sview.Sort = "FoodDesc, ParentCat";
            dataset.Foods.BeginLoadData();
            // Starting values that no real row should have, so the first row is always kept.
            short pc = -9999;
            string fd = "";
            for (int i = 0; i < sview.Count; i++)
            {
                DPDataSet.FoodsRow f = (DPDataSet.FoodsRow)(sview[i].Row);
                // Rows are sorted by FoodDesc then ParentCat, so duplicates sit next to each other
                // and only the first of each name/parent pair is kept.
                if (f.ParentCat.Equals(pc) && f.FoodDesc.Equals(fd))
                {
                    // The first row of each FoodDesc and ParentCat pair is kept. Example: three
                    // rows "Bread" under parent 5 keep only the first and delete the other two.
                    sview[i].Delete();
                    // Deleting removes the row from the view, so the next row moves into index i
                    // and must be checked again.
                    i--;
                }
                else
                {
                    fd = f.FoodDesc;
                    pc = f.ParentCat;
                }
            }
            dataset.Foods.EndLoadData();
            // UpdateAll finds the connection open and runs its writes in its own transaction
            // before closing it; the Close that follows has nothing left to do.
            UpdateAll();
            dataConnection.Close();
        }

        /// <summary>
        /// Swaps every food from the shipped database (nonzero NDBID) for the template's current
        /// set, keeping custom foods, inside one SQL transaction on the shared connection.
        /// </summary>
        public void ReplaceDefaultFoods()
        {
            // Pending edits are saved first so the rollback below cannot throw away unrelated user
            // changes.
            UpdateAll();
            if (dataConnection.State != ConnectionState.Open)
                dataConnection.Open();
            SQLiteTransaction tr = dataConnection.BeginTransaction();
            try
            {
                // A separate connection reads the template file, so the shared connection stays
                // free for the transaction.
                SQLiteConnection defaultConnection = new SQLiteConnection("data source=" + DPProperties.DefaultDataFile + ";version=3");
                defaultConnection.Open();
                FoodsTableAdapter defaultFoods = new FoodsTableAdapter();
                DPDataSet defaultData = new DPDataSet();
                defaultFoods.Connection = defaultConnection;
                defaultFoods.Fill(defaultData.Foods);

                // Delete the ones in datadata.foods
                dataset.Foods.BeginLoadData();
                // UpdateAll ran first, so every row is Unchanged; Delete only marks them as
                // deleted and leaves them in the collection, so the index loop skips none.
                for (int i = 0; i < dataset.Foods.Count; i++)
                {
                    // Rows with a nonzero NDBID come from the shipped food database and are
                    // replaced; custom foods have NDBID 0 and are kept.
                    if (dataset.Foods[i].NDBID != 0)
                        dataset.Foods[i].Delete();
                }
                // Copy the ones from the default database
                foreach (DPDataSet.FoodsRow foodsRow in defaultData.Foods)
                {
                    // false leaves the loaded rows marked as changes, so the adapter Update below
                    // writes them to the file.
                    dataset.Foods.LoadDataRow(foodsRow.ItemArray, false);
                }

                dataset.Foods.EndLoadData();
                defaultConnection.Close();
                defaultData.Dispose();
                defaultFoods.Dispose();
                // The adapter shares dataConnection, so its writes fall inside tr and are
                // committed or rolled back with it.
                foodsTableAdapter.Update(dataset.Foods);
            }
            catch (Exception ex)
            {
                // On failure the in-memory food edits are discarded along with the SQL
                // transaction, so memory and file agree.
                dataset.Foods.RejectChanges();
                // Rolled back after RejectChanges so neither the file nor the in-memory Foods
                // table keeps a partial swap.
                tr.Rollback();
                dataConnection.Close();
                throw ex;
            }
            tr.Commit();
            dataConnection.Close();
            // Raised only after a successful commit; on failure the exception is rethrown and no
            // event fires.
            PostDatasetChange();
        }

        /// <summary>
        /// Picks an unused ChildCat group ID from 30000 to 32767. Example: an empty Foods table
        /// gives 30000; a highest ChildCat of 30010 gives 30011.
        /// </summary>
        public short GetNewChildCat()
        {
            short result;
            // Group IDs for ChildCat start at 30000 and must fit in a short, so they stay between
            // 30000 and 32767.
            if (dataset.Foods.Rows.Count == 0)
                result = 30000;
            else
            {
                // MAX covers every row still in the table, including rows added in memory and not
                // yet saved.
                short max = (short)dataset.Foods.Compute("MAX(ChildCat)", "");
                // Near the top of the short range, rows flagged AttribDelete are dropped first to
                // free IDs, then the sorted IDs above 30000 are searched for a gap.
                if (max > 32765)
                {
                    // First, purge out any child records we don't need anymore
                    DataView view = dataset.Foods.DefaultView;
                    // Runs only when MAX is 32766 or 32767. Delete removes each flagged row from
                    // the filtered view, so the while loop ends once no flagged rows remain.
                    view.RowFilter = "AttribDelete=true";
                    while (view.Count > 0)
                        view[0].Delete();

                    // Now find an ID that's available and return it.
                    max = 0;
                    // The search starts at 30000 and looks for the first missing ID above it.
                    // Example: IDs 30001, 30002 and 30005 leave max at 30002, so the result is
                    // 30003.
                    view.RowFilter = "ChildCat > 30000";
                    view.Sort = "ChildCat";
                    short previous;
                    previous = 30000;
                    for (int j = 0; j < view.Count; j++)
                    {
                        if (((DPDataSet.FoodsRow)view[j].Row).ChildCat > previous + 1)
                        {
                            max = previous;
                            break;
                        }
                        previous = ((DPDataSet.FoodsRow)view[j].Row).ChildCat;
                    }
                    // No gap found means every ID in the range is taken; the user must delete
                    // groups before a new one can be made.
                    if (max == 0)
                        throw new Exception("Too many custom groups in the food database.   Cannot find a space to create a new one.  Delete one or more of your custom groups and try again");
                }
                // Example: a highest ChildCat of 12 gives 13, which the check below raises to
                // 30000.
                result = (short)(max + 1);
                // Keeps new IDs from falling below 30000 when existing ChildCat values are all
                // smaller.
                if (result < 30000)
                    result = 30000;
            }
            return result;
        }

        /// <summary>
        /// Saves pending edits, then writes a gzip-compressed copy of the whole data file to the
        /// given path; Restore can read it back.
        /// </summary>
        public void Backup(string file)
        {
            // Pending edits are saved first so the compressed copy matches what is on screen.
            UpdateAll();
            Stream outS = new GZipOutputStream(File.Create(file));
            FileStream inS = File.OpenRead(dataFilePath);
            // The whole file is read into one buffer with a single Read call, so memory use grows
            // with the file size.
            byte[] b = new byte[inS.Length];
            inS.Read(b, 0, (int)inS.Length);
            inS.Close();
            outS.Write(b, 0, b.Length);
            outS.Close();
        }

        /// <summary>
        /// Replaces the open data file with a backup and reloads it. Requires a loaded dataset,
        /// since the current-version path clears the existing tables before filling.
        /// </summary>
        public void Restore(string file)
        {
            dataConnection.Close();
            // A ".dpd" file is copied as is; anything else is treated as a gzip backup from Backup
            // and decompressed.
            if (Path.GetExtension(file).Equals(".dpd"))
            {
                File.Copy(file,dataFilePath, true);
            }
            else
            {
                Stream inS = new GZipInputStream(File.OpenRead(file));
                // The existing file is deleted before the new one is created, so a failure during
                // decompression leaves a partial file at the data path.
                File.Delete(dataFilePath);
                FileStream outS = File.Create(dataFilePath);
                int count = 2048;
                byte[] buffer = new byte[2048];
                while (true)
                {
                    // Copies in 2048-byte chunks until the stream reports zero bytes read.
                    count = inS.Read(buffer, 0, count);
                    if (count > 0)
                        outS.Write(buffer, 0, count);
                    else
                        break;
                }
                inS.Close();
                outS.Close();
            }

            // Same version ladder as Open, so a restored backup of any older format is brought up
            // to V4 before reloading.
            switch (GetVersion(dataFilePath))
            {
                case 1:
                    ConvertV1FileToV3();
                    dataConnection.Close();
                    ConvertV3FileToV4();
                    goto case 4;
                case 2:
                    ConvertV2FileToV3();
                    dataConnection.Close();
                    ConvertV3FileToV4();
                    goto case 4;
                case 3:
                    this.ConvertV3FileToV4();
                    goto case 4;
                case 4:
                    // Cleared before FillAll so rows from the previous file do not remain;
                    // ClearBeforeFill also covers each table as it fills.
                    dataset.Foods.Clear();
                    dataset.RecData.Clear();
                    dataset.Categories.Clear();
                    dataset.Meals.Clear();
                    FillAll();
                    PostDatasetChange();
                    break;
                default:
                    throw new Exception("Unknown data file version");
            }
        }

        /// <summary>
        /// Saves every pending change in the dataset to the open file. Categories go first and
        /// outside the transaction, then RecData, Foods and Meals are committed together.
        /// </summary>
        public void UpdateAll()
        {
            // Nothing is written, and the connection is not touched, when there are no pending
            // changes or no file is loaded.
            if (dataset != null && dataset.HasChanges())
            {
                if (dataConnection.State != ConnectionState.Open)
                    dataConnection.Open();
                // Categories are written first and outside the transaction; records, foods and
                // meals are then committed together so they stay consistent with each other.
                this.categoriesTableAdapter.Update(dataset.Categories);
                // The transaction is started on the same connection the adapters use, so their
                // Update calls run inside it.
                SQLiteTransaction mytransaction = dataConnection.BeginTransaction();
                this.recDataTableAdapter.Update(dataset.RecData);
                this.foodsTableAdapter.Update(dataset.Foods);
                this.mealsTableAdapter.Update(dataset.Meals);
                mytransaction.Commit();
                dataConnection.Close();
            }
        }

        /// <summary>
        /// HasChanges looks at the whole dataset, but only Foods is written; pending edits in the
        /// other tables stay in memory.
        /// </summary>
        public void UpdateFoodsTable()
        {
            if (dataset != null && dataset.HasChanges())
            {
                this.foodsTableAdapter.Update(dataset.Foods);
            }
        }

        /// <summary>
        /// Returns the shared connection itself; the constructor always creates it, so the null
        /// check never returns null after construction.
        /// </summary>
        public DbConnection GetConnection()
        {
            if (dataConnection == null)
                return null;
            return dataConnection;
        }

    }
}
