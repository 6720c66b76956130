/*
 * Describes the tables of the first file format using the same generic Table base and the shared
 * FoodValues and Attribs lists as DPDataSet, so a column copied by name has the same type in both.
 * The tables set no key and no autonumber, and each row class is a bare DataRow, so values are
 * read through the indexer by column name.
 */
using System;
using System.Data;

namespace DiabetesPilot.Data
{
    /// <summary>
    /// Typed DataSet of the first file format: a gzipped XML file that WriteXml of this DataSet
    /// writes. ConvertV1FileToV3 reads it back and copies its columns by name into DPDataSet.
    /// </summary>
    public class DPDataSetV1 : DataSet
    {
        public DPDataSetV1()
        {
            DataSetName = "DPDataSetV1";
            // Table order differs from DPDataSet, but every lookup is by name.
            Tables.Add(new CategoriesDataTable());
            Tables.Add(new RecDataDataTable());
            Tables.Add(new FoodsDataTable());
            Tables.Add(new MealsDataTable());
        }

        public CategoriesDataTable Categories { get { return (CategoriesDataTable)Tables["Categories"]; } }
        public RecDataDataTable RecData { get { return (RecDataDataTable)Tables["RecData"]; } }
        public FoodsDataTable Foods { get { return (FoodsDataTable)Tables["Foods"]; } }
        public MealsDataTable Meals { get { return (MealsDataTable)Tables["Meals"]; } }

        /// <summary>
        /// No SetKey here or in the other V1 tables, so rows are not checked for duplicate IDs.
        /// </summary>
        public class CategoriesDataTable : DPDataSet.Table<CategoriesRow>
        {
            public CategoriesDataTable() : base("Categories")
            {
                AddColumns(typeof(short), "CatID");
                AddColumns(typeof(string), "CatName");
                AddColumns(typeof(bool), "CatChanged");
                // CatChanged and SortOrder match the names and types of DPDataSet's Categories
                // columns.
                AddColumns(typeof(int), "SortOrder");
            }
        }

        public class RecDataDataTable : DPDataSet.Table<RecDataRow>
        {
            public RecDataDataTable() : base("RecData")
            {
                AddColumns(typeof(int), "RecID", "RecPos");
                // Lacks the modtime column that DPDataSet has, so copied rows have no value for
                // it.
                AddColumns(typeof(DateTime), "Time");
                AddColumns(typeof(double), "Value");
                // There is no source column either.
                AddColumns(typeof(string), "Type", "Label", "Note");
                AddColumns(typeof(short), "CatID");
                AddColumns(typeof(bool), DPDataSet.Attribs);
            }
        }

        public class FoodsDataTable : DPDataSet.Table<FoodsRow>
        {
            public FoodsDataTable() : base("Foods")
            {
                AddColumns(typeof(int), "RecID", "NDBID", "RecPos");
                AddColumns(typeof(short), "ParentCat", "ChildCat", "CatID");
                AddColumns(typeof(double), DPDataSet.FoodValues);
                // FoodDesc only; this format has no ServingDesc.
                AddColumns(typeof(string), "FoodDesc");
                AddColumns(typeof(bool), DPDataSet.Attribs);
            }
        }

        public class MealsDataTable : DPDataSet.Table<MealsRow>
        {
            public MealsDataTable() : base("Meals")
            {
                AddColumns(typeof(int), "RecKey", "RecID", "NDBID");
                AddColumns(typeof(short), "ParentCat", "ChildCat");
                AddColumns(typeof(double), DPDataSet.FoodValues);
                AddColumns(typeof(double), "Servings");
                // Meals keeps Servings and FoodDesc but, like Foods, has no ServingDesc.
                AddColumns(typeof(string), "FoodDesc");
            }
        }

        /// <summary>
        /// Rows have no typed properties, so none of the cast rules of DPDataSet's accessors apply.
        /// </summary>
        public class CategoriesRow : DataRow
        {
            internal CategoriesRow(DataRowBuilder rb) : base(rb) { }
        }

        public class RecDataRow : DataRow
        {
            internal RecDataRow(DataRowBuilder rb) : base(rb) { }
        }

        public class FoodsRow : DataRow
        {
            internal FoodsRow(DataRowBuilder rb) : base(rb) { }
        }

        public class MealsRow : DataRow
        {
            internal MealsRow(DataRowBuilder rb) : base(rb) { }
        }
    }
}
