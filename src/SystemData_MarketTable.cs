/*
 * Loads market CSV text into rows of nine columns and answers exact-match lookups on every column.
 * Load parses with C2TPro.CsvParser, skips the first parsed row, turns columns 0, 3, 4 and 6 into
 * ints and keeps Name, Type, Reward, Localize and Icon as raw strings. Until Load runs, every
 * lookup returns null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

public class SystemData_MarketTable {
    private bool isLoaded = false;
    private List<Row> rowList = new List<Row>();
    public SystemData_MarketTable() {}
    public bool IsLoaded() {
        return isLoaded;
    }
    /// <summary>
    /// Hands back the internal list itself; edits by the caller change what the lookups see.
    /// </summary>
    public List<Row> GetRowList() {
        return rowList;
    }
    public void Load(string csv) {
        rowList.Clear();
        var grid = C2TPro.CsvParser.Parse(csv);
        // Every row after the first needs at least nine cells, or the indexing throws.
        for(int i=1; i < grid.Length; i++) {
            Row row = new Row();
			// A blank or null cell becomes 0; otherwise Convert.ToInt32 parses it, so "15" gives
			// 15 while "1.5" or "abc" throws FormatException and a value past int range throws
			// OverflowException.
			row.Index = !string.IsNullOrEmpty(grid[i][0]) ? Convert.ToInt32(grid[i][0]) : 0;
            row.Name = grid[i][1];
            row.Type = grid[i][2];
			row.CurrencyIndex = !string.IsNullOrEmpty(grid[i][3]) ? Convert.ToInt32(grid[i][3]) : 0;
			row.CurrencyAmount = !string.IsNullOrEmpty(grid[i][4]) ? Convert.ToInt32(grid[i][4]) : 0;
            row.Reward = grid[i][5];
			row.BuyLimit = !string.IsNullOrEmpty(grid[i][6]) ? Convert.ToInt32(grid[i][6]) : 0;
            row.Localize = grid[i][7];
            row.Icon = grid[i][8];
			rowList.Add(row);
        }
        isLoaded = true;
    }
    public class Row {
        public int Index;
        public string Name;
        public string Type;
        public int CurrencyIndex;
        public int CurrencyAmount;
        public string Reward;
        public int BuyLimit;
        public string Localize;
        public string Icon;
    }
    public int NumRows() {
        return rowList.Count;
    }
    /// <summary>
    /// Returns null for an index at or past the row count, e.g. GetAt(5) with five rows.
    /// </summary>
    public Row GetAt(int i) {
        if(rowList.Count <= i) return null;
        return rowList[i];
    }
    /// <summary>
    /// Because blank numeric cells load as 0, searching for 0 also finds rows whose cell was empty.
    /// </summary>
    public Row Find_Index(int find) {
        return rowList.Find(x => x.Index == find);
    }
    public List<Row> FindAll_Index(int find) {
        return rowList.FindAll(x => x.Index == find);
    }
    /// <summary>
    /// String fields compare with ==, exact and case-sensitive; each Find returns the first row in
    /// file order, or null.
    /// </summary>
    public Row Find_Name(string find) {
        return rowList.Find(x => x.Name == find);
    }
    public List<Row> FindAll_Name(string find) {
        return rowList.FindAll(x => x.Name == find);
    }
    public Row Find_Type(string find) {
        return rowList.Find(x => x.Type == find);
    }
    public List<Row> FindAll_Type(string find) {
        return rowList.FindAll(x => x.Type == find);
    }
    public Row Find_CurrencyIndex(int find) {
        return rowList.Find(x => x.CurrencyIndex == find);
    }
    public List<Row> FindAll_CurrencyIndex(int find) {
        return rowList.FindAll(x => x.CurrencyIndex == find);
    }
    public Row Find_CurrencyAmount(int find) {
        return rowList.Find(x => x.CurrencyAmount == find);
    }
    public List<Row> FindAll_CurrencyAmount(int find) {
        return rowList.FindAll(x => x.CurrencyAmount == find);
    }
    public Row Find_Reward(string find) {
        return rowList.Find(x => x.Reward == find);
    }
    public List<Row> FindAll_Reward(string find) {
        return rowList.FindAll(x => x.Reward == find);
    }
    public Row Find_BuyLimit(int find) {
        return rowList.Find(x => x.BuyLimit == find);
    }
    public List<Row> FindAll_BuyLimit(int find) {
        return rowList.FindAll(x => x.BuyLimit == find);
    }
    public Row Find_Localize(string find) {
        return rowList.Find(x => x.Localize == find);
    }
    public List<Row> FindAll_Localize(string find) {
        return rowList.FindAll(x => x.Localize == find);
    }
    public Row Find_Icon(string find) {
        return rowList.Find(x => x.Icon == find);
    }
    /// <summary>
    /// FindAll variants build a new list on each call, empty when nothing matches.
    /// </summary>
    public List<Row> FindAll_Icon(string find) {
        return rowList.FindAll(x => x.Icon == find);
    }
}
