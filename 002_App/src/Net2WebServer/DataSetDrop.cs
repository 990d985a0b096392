/*
 * Copies a DataSet into DotLiquid hashes when the object is built, so later changes to the DataSet
 * are not seen by templates. Every table becomes a list of rows. The index picks the table that
 * Rows and Columns describe, and the key is only stored for Key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DotLiquid;

namespace Net2WebServer
{
    /// <summary>
    /// A DataSet for the templates: its tables as lists of rows (each row a hash by column name),
    /// one table's rows and columns, and the name of its key column.
    /// </summary>
    public class DataSetDrop : Drop
    {
        private readonly List<List<Hash>> tables = new List<List<Hash>>();
        private readonly List<string> columns = new List<string>();
        private readonly string key;
        private readonly int index;

        public DataSetDrop(DataSet dataSet) : this(dataSet, string.Empty)
        {
        }

        public DataSetDrop(DataSet dataSet, string key) : this(dataSet, key, 0)
        {
        }

        public DataSetDrop(DataSet dataSet, string key, int index)
        {
            this.key = key;
            this.index = index;
            // A null DataSet leaves Tables and Columns empty, and Rows then returns an empty list.
            if (dataSet == null)
            {
                return;
            }
            foreach (DataTable table in dataSet.Tables)
            {
                List<Hash> rows = new List<Hash>();
                foreach (DataRow row in table.Rows)
                {
                    Hash values = new Hash();
                    foreach (DataColumn column in table.Columns)
                    {
                        // DBNull becomes null, so templates see an empty value instead of a DBNull
                        // object.
                        values[column.ColumnName] = row[column] is DBNull ? null : row[column];
                    }
                    rows.Add(values);
                }
                tables.Add(rows);
            }
            // An index past the last table leaves Columns empty instead of throwing. Example: with
            // two tables, index 1 uses the second and index 2 uses none.
            if (index < dataSet.Tables.Count)
            {
                foreach (DataColumn column in dataSet.Tables[index].Columns)
                {
                    columns.Add(column.ColumnName);
                }
            }
        }

        public List<List<Hash>> Tables
        {
            get { return tables; }
        }

        public List<Hash> Rows
        {
            // An out-of-range index gives a new empty list on each read.
            get { return index < tables.Count ? tables[index] : new List<Hash>(); }
        }

        public List<string> Columns
        {
            get { return columns; }
        }

        public string Key
        {
            get { return key; }
        }
    }
}
