/*
 * Loads CSV text into rows of Keyword, Name, Contents and Tooltip strings and offers lookups on
 * each field, in the global namespace and with the same loading steps as the SA2
 * SystemData_LocalizeTable.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

public class SystemData_Localize_VNTable {
    private bool isLoaded = false;
    private List<Row> rowList = new List<Row>();
    public SystemData_Localize_VNTable() {}
    public bool IsLoaded() {
        return isLoaded;
    }
    public List<Row> GetRowList() {
        return rowList;
    }
    public void Load(string csv) {
        // Reloading replaces the earlier rows because the list is cleared before parsing.
        rowList.Clear();
        var grid = C2TPro.CsvParser.Parse(csv);
        // The first parsed row is skipped; a later row with fewer than four cells makes the
        // indexing throw before isLoaded is set.
        for(int i=1; i < grid.Length; i++) {
            Row row = new Row();
            row.Keyword = grid[i][0];
            row.Name = grid[i][1];
            row.Contents = grid[i][2];
            row.Tooltip = grid[i][3];
            rowList.Add(row);
        }
        isLoaded = true;
    }
    public class Row {
        public string Keyword;
        public string Name;
        public string Contents;
        public string Tooltip;
    }
    public int NumRows() {
        return rowList.Count;
    }
    /// <summary>
    /// An index equal to or past NumRows() gives null, e.g. GetAt(2) on a two-row table.
    /// </summary>
    public Row GetAt(int i) {
        if(rowList.Count <= i) return null;
        return rowList[i];
    }
    public Row Find_Keyword(string find) {
        return rowList.Find(x => x.Keyword == find);
    }
    public List<Row> FindAll_Keyword(string find) {
        return rowList.FindAll(x => x.Keyword == find);
    }
    public Row Find_Name(string find) {
        return rowList.Find(x => x.Name == find);
    }
    public List<Row> FindAll_Name(string find) {
        return rowList.FindAll(x => x.Name == find);
    }
    public Row Find_Contents(string find) {
        return rowList.Find(x => x.Contents == find);
    }
    public List<Row> FindAll_Contents(string find) {
        return rowList.FindAll(x => x.Contents == find);
    }
    public Row Find_Tooltip(string find) {
        return rowList.Find(x => x.Tooltip == find);
    }
    /// <summary>
    /// FindAll lookups return a fresh list, empty when no row matches; Find lookups return null
    /// instead.
    /// </summary>
    public List<Row> FindAll_Tooltip(string find) {
        return rowList.FindAll(x => x.Tooltip == find);
    }
}
