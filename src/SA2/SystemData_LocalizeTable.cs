/*
 * Loads CSV text into a list of rows of four strings (Keyword, Name, Contents, Tooltip) and
 * answers lookups on any one field. Load parses with C2TPro.CsvParser, drops the first parsed row,
 * copies cells 0 to 3 of each later row, then sets isLoaded; before that, every lookup returns
 * null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

namespace SA2
{
    public class SystemData_LocalizeTable
    {
        private bool isLoaded = false;
        private List<Row> rowList = new List<Row>();

        public SystemData_LocalizeTable() { }

        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes a caller makes to it change the table.
        /// </summary>
        public List<Row> GetRowList()
        {
            return rowList;
        }

        public void Load(string csv)
        {
            // Clearing first makes a second Load replace the rows rather than append to them.
            rowList.Clear();
            var grid = C2TPro.CsvParser.Parse(csv);

            // Row 0 is never copied; each later row needs four or more cells, or the indexing
            // throws.
            for (int i = 1; i < grid.Length; i++)
            {
                Row row = new Row();
                row.Keyword = grid[i][0];
                row.Name = grid[i][1];
                row.Contents = grid[i][2];
                row.Tooltip = grid[i][3];
                rowList.Add(row);
            }

            isLoaded = true;
        }

        public class Row
        {
            public string Keyword;
            public string Name;
            public string Contents;
            public string Tooltip;
        }
        public int NumRows()
        {
            return rowList.Count;
        }
        public Row GetAt(int i)
        {
            if (rowList.Count <= i) return null;
            return rowList[i];
        }
        /// <summary>
        /// Exact, case-sensitive string comparison; returns the first match in file order, or null.
        /// </summary>
        public Row Find_Keyword(string find)
        {
            return rowList.Find(x => x.Keyword == find);
        }
        public List<Row> FindAll_Keyword(string find)
        {
            return rowList.FindAll(x => x.Keyword == find);
        }
        public Row Find_Name(string find)
        {
            return rowList.Find(x => x.Name == find);
        }
        public List<Row> FindAll_Name(string find)
        {
            return rowList.FindAll(x => x.Name == find);
        }
        public Row Find_Contents(string find)
        {
            return rowList.Find(x => x.Contents == find);
        }
        public List<Row> FindAll_Contents(string find)
        {
            return rowList.FindAll(x => x.Contents == find);
        }
        public Row Find_Tooltip(string find)
        {
            return rowList.Find(x => x.Tooltip == find);
        }
        public List<Row> FindAll_Tooltip(string find)
        {
            return rowList.FindAll(x => x.Tooltip == find);
        }
    }
}
