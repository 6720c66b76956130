/*
 * Builds, on each call, a SQLite data adapter whose SELECT, INSERT, UPDATE and DELETE are
 * generated from the DataTable's columns and the key name given to the constructor. Fill and
 * Update both go through CreateAdapter, so the SQL always follows the table's current columns. The
 * subclasses differ only in table name, key and the renaming in FileColumn. Connection must be set
 * before either call.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace DiabetesPilot.Data.DPDataSetTableAdapters
{
    /// <summary>
    /// Fills one table of a DPDataSet from a data file and writes the table's changes back. The SQL
    /// is made from the table's columns, each stored in the file under FileColumn(name). An
    /// autonumbered key below 1 is left to the file to assign, and the row is given that value.
    /// </summary>
    public abstract class DPTableAdapter : System.ComponentModel.Component
    {
        private readonly string tableName;
        private readonly string keyName;
        private SQLiteConnection connection;
        /// <summary>
        /// False by default, so Fill adds to, or for a keyed table merges into, the rows already
        /// there unless this is set.
        /// </summary>
        private bool clearBeforeFill;

        protected DPTableAdapter(string tableName, string keyName)
        {
            this.tableName = tableName;
            this.keyName = keyName;
        }

        public SQLiteConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public bool ClearBeforeFill
        {
            get { return clearBeforeFill; }
            set { clearBeforeFill = value; }
        }

        protected virtual string FileColumn(string name)
        {
            return name;
        }

        public int Fill(DataTable table)
        {
            if (clearBeforeFill)
                table.Clear();
            // Returns the number of rows the fill read.
            return CreateAdapter(table).Fill(table);
        }

        public int Update(DataTable table)
        {
            return CreateAdapter(table).Update(table);
        }

        private SQLiteDataAdapter CreateAdapter(DataTable table)
        {
            List<string> selected = new List<string>();
            List<string> names = new List<string>();
            List<string> values = new List<string>();
            List<string> sets = new List<string>();
            SQLiteCommand insert = new SQLiteCommand(connection);
            SQLiteCommand update = new SQLiteCommand(connection);
            DataColumn key = table.Columns[keyName];
            foreach (DataColumn c in table.Columns)
            {
                string name = c.ColumnName;
                string file = FileColumn(name);
                // Aliases a renamed column back to its DataSet name, for example TimeField AS Time
                // for RecData.
                selected.Add(file == name ? file : file + " AS " + name);
                names.Add(file);
                // For an autonumbered key, CASE with no ELSE gives NULL when the key is 0 or
                // below, so a new row with RecID -1 leaves the file to assign it, while a positive
                // key is inserted as is.
                values.Add(c == key && c.AutoIncrement ? "CASE WHEN @" + name + " > 0 THEN @" + name + " END" : "@" + name);
                sets.Add(file + "=@" + name);
                // Parameters are named after the DataSet column and take the row's current values.
                insert.Parameters.Add(Parameter(name, name, DataRowVersion.Current));
                update.Parameters.Add(Parameter(name, name, DataRowVersion.Current));
            }
            // Matches on the key's original value, so an edited key still finds the stored row.
            string where = " WHERE " + FileColumn(keyName) + "=@Original_" + keyName;
            insert.CommandText = "INSERT INTO " + tableName + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", values) + ")";
            if (key.AutoIncrement)
            {
                insert.CommandText += "; SELECT last_insert_rowid() AS " + keyName;
                // last_insert_rowid comes back under the key's name, and FirstReturnedRecord
                // writes it into the row, replacing -1 with the file's value.
                insert.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
            }
            update.CommandText = "UPDATE " + tableName + " SET " + string.Join(", ", sets) + where;
            update.Parameters.Add(Parameter("Original_" + keyName, keyName, DataRowVersion.Original));
            SQLiteCommand delete = new SQLiteCommand("DELETE FROM " + tableName + where, connection);
            delete.Parameters.Add(Parameter("Original_" + keyName, keyName, DataRowVersion.Original));

            SQLiteDataAdapter adapter = new SQLiteDataAdapter("SELECT " + string.Join(", ", selected) + " FROM " + tableName, connection);
            adapter.InsertCommand = insert;
            adapter.UpdateCommand = update;
            adapter.DeleteCommand = delete;
            return adapter;
        }

        private static SQLiteParameter Parameter(string name, string column, DataRowVersion version)
        {
            SQLiteParameter p = new SQLiteParameter("@" + name);
            p.SourceColumn = column;
            p.SourceVersion = version;
            return p;
        }
    }

    public class RecDataTableAdapter : DPTableAdapter
    {
        public RecDataTableAdapter() : base("RecData", "RecID") { }

        /// <summary>The file keeps Time and Value as TimeField and ValueField.</summary>
        protected override string FileColumn(string name)
        {
            // Time maps to TimeField and Value to ValueField; every other name is unchanged.
            return name == "Time" || name == "Value" ? name + "Field" : name;
        }
    }

    public class FoodsTableAdapter : DPTableAdapter
    {
        public FoodsTableAdapter() : base("Foods", "RecID") { }
    }

    public class CategoriesTableAdapter : DPTableAdapter
    {
        public CategoriesTableAdapter() : base("Categories", "CatID") { }
    }

    public class MealsTableAdapter : DPTableAdapter
    {
        public MealsTableAdapter() : base("Meals", "RecKey") { }
    }
}
