/*
 * Defines the in-memory shape of a data file: four typed tables built on a shared generic base,
 * each table's columns and key, and typed rows with property accessors. DataTable calls
 * NewRowFromBuilder whenever it makes a row, and the base uses that call to build the table's own
 * row class, so NewRow and foreach yield typed rows. The FoodValues and Attribs column lists are
 * shared with DPDataSetV1, so both formats agree on those names.
 */
using System;
using System.Collections;
using System.Data;

namespace DiabetesPilot.Data
{
    /// <summary>
    /// Typed DataSet over the four tables of a data file. RecData keeps Time and Value under
    /// these names here; the file stores them as TimeField and ValueField, and the table adapters
    /// map them. New rows get negative IDs until the file assigns theirs on insert.
    /// </summary>
    public class DPDataSet : DataSet
    {
        public DPDataSet()
        {
            DataSetName = "DPDataSet";
            // The properties below look tables up by these names, so each constructor's name must
            // match the string in its property.
            Tables.Add(new RecDataDataTable());
            Tables.Add(new FoodsDataTable());
            Tables.Add(new CategoriesDataTable());
            Tables.Add(new MealsDataTable());
        }

        public RecDataDataTable RecData { get { return (RecDataDataTable)Tables["RecData"]; } }
        public FoodsDataTable Foods { get { return (FoodsDataTable)Tables["Foods"]; } }
        public CategoriesDataTable Categories { get { return (CategoriesDataTable)Tables["Categories"]; } }
        public MealsDataTable Meals { get { return (MealsDataTable)Tables["Meals"]; } }

        /// <summary>
        /// Nutrient columns in this order for Foods, Meals and the V1 tables alike; renaming one
        /// changes every table that uses the list.
        /// </summary>
        internal static readonly string[] FoodValues = { "Calories", "FatCal", "TotFat", "SatFat", "Cholesterol", "Sodium",
            "Carbs", "Fiber", "Sugars", "Protein", "Reserved1", "Reserved2", "Reserved3", "Reserved4" };
        internal static readonly string[] Attribs = { "AttribArchive", "AttribDelete", "AttribNew", "AttribPrivate", "AttribUpdate" };

        /// <summary>
        /// A table whose rows are TRow: indexed, counted and walked with foreach as typed rows.
        /// </summary>
        public abstract class Table<TRow> : DataTable, IEnumerable where TRow : DataRow
        {
            protected Table(string name) : base(name) { }

            public int Count { get { return Rows.Count; } }
            public TRow this[int index] { get { return (TRow)Rows[index]; } }
            /// <summary>
            /// Yields the underlying DataRow objects, so foreach with a typed loop variable casts
            /// each one.
            /// </summary>
            public IEnumerator GetEnumerator() { return Rows.GetEnumerator(); }

            protected override Type GetRowType() { return typeof(TRow); }

            /// <summary>
            /// Row constructors are internal, hence the NonPublic lookup; TRow must have a
            /// constructor taking a DataRowBuilder or this call throws.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return (DataRow)Activator.CreateInstance(typeof(TRow), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { builder }, null);
            }

            /// <summary>
            /// Adds one column of the given type per name, in order; a name already present makes
            /// Columns.Add throw.
            /// </summary>
            protected void AddColumns(Type type, params string[] names)
            {
                foreach (string name in names)
                    Columns.Add(name, type);
            }

            /// <summary>The key; when autoNumber, new rows count down from -1.</summary>
            protected void SetKey(string name, bool autoNumber)
            {
                DataColumn key = Columns[name];
                // Makes the column unique and non-null, so adding a row whose key repeats
                // another's throws.
                PrimaryKey = new DataColumn[] { key };
                key.AutoIncrement = autoNumber;
                // Seed and step are set even when autoNumber is false, but then they have no
                // effect. With autoNumber, three new rows get -1, -2 and -3, staying below 1, the
                // range the adapters treat as unassigned.
                key.AutoIncrementSeed = -1;
                key.AutoIncrementStep = -1;
            }
        }

        public class RecDataDataTable : Table<RecDataRow>
        {
            public RecDataDataTable() : base("RecData")
            {
                AddColumns(typeof(int), "RecID", "RecPos");
                AddColumns(typeof(DateTime), "Time", "modtime");
                AddColumns(typeof(double), "Value");
                AddColumns(typeof(string), "Type", "Label", "Note", "source");
                AddColumns(typeof(short), "CatID");
                AddColumns(typeof(bool), Attribs);
                // RecID is autonumbered, so new records need no ID before saving.
                SetKey("RecID", true);
            }

            public RecDataRow NewRecDataRow() { return (RecDataRow)NewRow(); }
            public void AddRecDataRow(RecDataRow row) { Rows.Add(row); }
        }

        public class FoodsDataTable : Table<FoodsRow>
        {
            public FoodsDataTable() : base("Foods")
            {
                AddColumns(typeof(int), "RecID", "NDBID", "RecPos");
                AddColumns(typeof(short), "ParentCat", "ChildCat", "CatID");
                AddColumns(typeof(double), FoodValues);
                AddColumns(typeof(string), "FoodDesc", "ServingDesc", "source");
                AddColumns(typeof(DateTime), "modtime");
                AddColumns(typeof(bool), Attribs);
                SetKey("RecID", true);
            }

            /// <summary>
            /// Foods has no Add method of its own; its rows go in through Rows.Add.
            /// </summary>
            public FoodsRow NewFoodsRow() { return (FoodsRow)NewRow(); }
        }

        public class CategoriesDataTable : Table<CategoriesRow>
        {
            public CategoriesDataTable() : base("Categories")
            {
                AddColumns(typeof(short), "CatID");
                AddColumns(typeof(string), "CatName");
                AddColumns(typeof(bool), "CatChanged");
                AddColumns(typeof(int), "SortOrder");
                // CatID is not autonumbered: each new category must be given its own CatID before
                // it is added.
                SetKey("CatID", false);
            }

            public CategoriesRow NewCategoriesRow() { return (CategoriesRow)NewRow(); }
            public void AddCategoriesRow(CategoriesRow row) { Rows.Add(row); }
        }

        public class MealsDataTable : Table<MealsRow>
        {
            public MealsDataTable() : base("Meals")
            {
                AddColumns(typeof(int), "RecKey", "RecID", "NDBID");
                AddColumns(typeof(short), "ParentCat", "ChildCat");
                AddColumns(typeof(double), FoodValues);
                AddColumns(typeof(double), "Servings");
                AddColumns(typeof(string), "FoodDesc", "ServingDesc");
                // Meals is keyed on RecKey; RecID here is an ordinary column and may repeat.
                SetKey("RecKey", true);
            }

            public MealsRow NewMealsRow() { return (MealsRow)NewRow(); }
            public void AddMealsRow(MealsRow row) { Rows.Add(row); }
        }

        /// <summary>The five sync flags that records and foods carry.</summary>
        public abstract class AttribRow : DataRow
        {
            protected AttribRow(DataRowBuilder rb) : base(rb) { }

            /// <summary>
            /// Getters cast straight from the field, so reading a flag that was never set throws
            /// InvalidCastException on DBNull; set all five on new rows.
            /// </summary>
            public bool AttribArchive { get { return (bool)this["AttribArchive"]; } set { this["AttribArchive"] = value; } }
            public bool AttribDelete { get { return (bool)this["AttribDelete"]; } set { this["AttribDelete"] = value; } }
            public bool AttribNew { get { return (bool)this["AttribNew"]; } set { this["AttribNew"] = value; } }
            public bool AttribPrivate { get { return (bool)this["AttribPrivate"]; } set { this["AttribPrivate"] = value; } }
            public bool AttribUpdate { get { return (bool)this["AttribUpdate"]; } set { this["AttribUpdate"] = value; } }
        }

        public class RecDataRow : AttribRow
        {
            internal RecDataRow(DataRowBuilder rb) : base(rb) { }
        }

        public class FoodsRow : AttribRow
        {
            internal FoodsRow(DataRowBuilder rb) : base(rb) { }

            public short ParentCat { get { return (short)this["ParentCat"]; } set { this["ParentCat"] = value; } }
            public short ChildCat { get { return (short)this["ChildCat"]; } set { this["ChildCat"] = value; } }
            public int NDBID { get { return (int)this["NDBID"]; } set { this["NDBID"] = value; } }
            /// <summary>
            /// The same cast rule applies: a DBNull FoodDesc throws rather than returning null.
            /// </summary>
            public string FoodDesc { get { return (string)this["FoodDesc"]; } set { this["FoodDesc"] = value; } }
        }

        public class CategoriesRow : DataRow
        {
            internal CategoriesRow(DataRowBuilder rb) : base(rb) { }

            public short CatID { get { return (short)this["CatID"]; } set { this["CatID"] = value; } }
            public string CatName { get { return (string)this["CatName"]; } set { this["CatName"] = value; } }
            public int SortOrder { get { return (int)this["SortOrder"]; } set { this["SortOrder"] = value; } }
        }

        public class MealsRow : DataRow
        {
            internal MealsRow(DataRowBuilder rb) : base(rb) { }
        }
    }
}
