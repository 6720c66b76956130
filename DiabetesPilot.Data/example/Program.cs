/*
 * Works through a DPDataStore: rows are built and added in its Dataset, and nothing reaches the
 * file until UpdateAll. Exit code 2 means too few arguments, 1 means the file is locked, and 0
 * means success.
 */
using System;
using System.Globalization;
using System.IO;
using DiabetesPilot.Data;

namespace DiabetesPilot.Example
{
    // Opens (or creates) a data file with its lock, logs a blood glucose record for each value,
    // saves, sets and reads back a preference, makes an automatic backup, and lists what is there.
    // Usage: DiabetesPilotExample <name> <value> [<value> ...]
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: DiabetesPilotExample <name> <value> [<value> ...]");
                return 2;
            }
            DPDataStore store = new DPDataStore();
            if (!store.Open(args[0], true, true))
            {
                Console.Error.WriteLine("{0} is locked by another program.", args[0]);
                return 1;
            }
            for (int i = 1; i < args.Length; i++)
            {
                // NewRecDataRow only creates the row; it is not in the table until AddRecDataRow.
                DPDataSet.RecDataRow r = store.Dataset.RecData.NewRecDataRow();
                r["Time"] = DateTime.Now;
                r["Type"] = "BG";
                r["Label"] = "BG";
                // Parsed with the invariant culture, so 5.5 is read the same on any system; a
                // non-numeric value throws.
                r["Value"] = double.Parse(args[i], CultureInfo.InvariantCulture);
                // The CatID column is typed short, hence the cast.
                r["CatID"] = (short)0;
                r["RecPos"] = 0;
                // All five flags are set because the AttribRow getters throw when a flag is
                // DBNull.
                r.AttribArchive = r.AttribDelete = r.AttribPrivate = r.AttribUpdate = false;
                r.AttribNew = true;
                store.Dataset.RecData.AddRecDataRow(r);
            }
            store.UpdateAll();
            store.SetPref("HighBG", "160");
            Console.WriteLine("HighBG preference: {0} (default unit {1})", store.GetPref("HighBG"), store.GetPref("DefaultBGUnit"));
            store.AutoBackup();

            Console.WriteLine("Records in {0}:", store.FullName);
            foreach (DPDataSet.RecDataRow r in store.Dataset.RecData)
                Console.WriteLine("  #{0} {1:yyyy-MM-dd HH:mm} {2} {3}", r["RecID"], r["Time"], r["Type"], r["Value"]);
            Console.WriteLine("Data files in {0}: {1}", DPProperties.DataDir, string.Join(", ", DPDataStore.FileList().ToArray()));
            Console.Write("Backups:");
            foreach (FileInfo f in DPDataStore.GetBackupList())
                Console.Write(" " + f.Name);
            Console.WriteLine();
            store.Close();
            return 0;
        }
    }
}
