// STAND-IN for System.Data.OleDb and the Jet engine (Microsoft Access files), which Mono does not
// implement and no machine here has. Compiled into DiabetesPilotData only where $(OS) is not
// Windows_NT; Windows builds use the real provider. Only the members DPDataStore calls are here.
// The "Jet file" this engine reads is the file that the connection's Data Source names: Jet's
// 4-byte signature 00 01 00 00 followed by the tables as DataSet XML with its schema. ExecuteReader
// runs "SELECT columns FROM table [WHERE condition]" on those tables; each ? in the condition takes
// the next parameter's value.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    /// <summary>
    /// OleDbCommand works only on a connection after Open, which keeps the file's tables in memory
    /// until Close sets them to null; ExecuteReader filters one table with a DataView and copies
    /// only the chosen columns into a new table that the reader walks.
    /// </summary>
    public enum OleDbType
    {
        SmallInt = 2,
        Integer = 3,
        Double = 5,
        Date = 7,
        Boolean = 11,
        VarWChar = 202,
    }

    public sealed class OleDbConnection
    {
        internal DataSet Tables;

        public string ConnectionString { get; set; }

        public void Open()
        {
            Match source = Regex.Match(ConnectionString, "Data Source=\"?([^\";]*)\"?", RegexOptions.IgnoreCase);
            using (FileStream file = File.OpenRead(source.Groups[1].Value))
            {
                file.Position = 4;
                DataSet tables = new DataSet();
                tables.ReadXml(file, XmlReadMode.ReadSchema);
                Tables = tables;
            }
        }

        public void Close()
        {
            Tables = null;
        }
    }

    public sealed class OleDbParameter
    {
        public string ParameterName;
        public object Value;

        /// <summary>
        /// Unlike the real OleDbParameter, which stores them, this stub ignores dataType, size and
        /// srcColumn and keeps only the name; the longer constructor below likewise keeps only the
        /// name and value.
        /// </summary>
        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn)
        {
            ParameterName = name;
        }

        public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, byte precision, byte scale, string sourceColumn, DataRowVersion sourceVersion, bool sourceColumnNullMapping, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }
    }

    public sealed class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter p = new OleDbParameter(parameterName, OleDbType.VarWChar, 0, null);
            p.Value = value;
            Add(p);
            return p;
        }
    }

    public sealed class OleDbCommand
    {
        public string CommandText;
        public OleDbConnection Connection;
        public readonly OleDbParameterCollection Parameters = new OleDbParameterCollection();

        public OleDbCommand()
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }

        public OleDbDataReader ExecuteReader()
        {
            Match m = Regex.Match(CommandText, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(.+))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!m.Success)
                throw new InvalidOperationException("Only SELECT is supported: " + CommandText);
            int next = 0;
            string filter = Regex.Replace(m.Groups[3].Value, @"\?", delegate { return Literal(Parameters[next++].Value); });
            DataTable table = Connection.Tables.Tables[m.Groups[2].Value];
            string[] columns = Regex.Split(m.Groups[1].Value.Trim(), @"\s*,\s*");
            DataView rows = new DataView(table, filter, null, DataViewRowState.CurrentRows);
            return new OleDbDataReader(rows.ToTable(false, columns).CreateDataReader());
        }

        private static string Literal(object value)
        {
            if (value is string)
                return "'" + ((string)value).Replace("'", "''") + "'";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public sealed class OleDbDataReader
    {
        private readonly DataTableReader reader;

        internal OleDbDataReader(DataTableReader reader)
        {
            this.reader = reader;
        }

        public int FieldCount { get { return reader.FieldCount; } }
        public object this[int ordinal] { get { return reader[ordinal]; } }
        public object this[string name] { get { return reader[name]; } }
        public bool Read() { return reader.Read(); }
        public string GetName(int ordinal) { return reader.GetName(ordinal); }
        public void Close() { reader.Close(); }
    }

    public sealed class OleDbDataAdapter
    {
        public OleDbCommand SelectCommand;
        public OleDbCommand InsertCommand;
        public OleDbCommand UpdateCommand;
        public OleDbCommand DeleteCommand;
        public readonly DataTableMappingCollection TableMappings = new DataTableMappingCollection();
    }
}
