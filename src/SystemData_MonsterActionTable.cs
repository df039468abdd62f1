/*
 * Loads monster action CSV text into rows of fifteen columns and answers exact-match lookups on
 * each one. Load parses with C2TPro.CsvParser, skips the first parsed row, keeps columns 0 to 4
 * and 12 to 14 as strings and converts columns 5 to 11 to ints. IsLoaded turns true only after
 * every row is read; until Load runs, all lookups return null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

public class SystemData_MonsterActionTable
{
    private bool isLoaded = false;
    private List<Row> rowList = new List<Row>();

    public SystemData_MonsterActionTable() { }

    public bool IsLoaded()
    {
        return isLoaded;
    }

    /// <summary>
    /// Returns the internal list, so callers share it with the lookups.
    /// </summary>
    public List<Row> GetRowList()
    {
        return rowList;
    }

    public void Load(string csv)
    {
        // Clearing first means a later Load replaces the previous rows instead of adding to them.
        rowList.Clear();
        var grid = C2TPro.CsvParser.Parse(csv);
        // Each row after the first needs at least fifteen cells; a shorter one makes the indexing
        // throw and leaves isLoaded as it was.
        for (int i = 1; i < grid.Length; i++)
        {
            Row row = new Row();
            row.Key = grid[i][0];
            row.Name = grid[i][1];
            row.ProjectileName = grid[i][2];
            row.Target = grid[i][3];
            row.Type = grid[i][4];
            // Angle through Through share one rule: an empty or null cell loads as 0, any other
            // text goes through Convert.ToInt32. For example "30" gives 30, "" gives 0, and "30.5"
            // throws FormatException, ending the load.
            row.Angle = !string.IsNullOrEmpty(grid[i][5]) ? Convert.ToInt32(grid[i][5]) : 0;
            row.Distance = !string.IsNullOrEmpty(grid[i][6]) ? Convert.ToInt32(grid[i][6]) : 0;
            row.Speed = !string.IsNullOrEmpty(grid[i][7]) ? Convert.ToInt32(grid[i][7]) : 0;
            row.HoldTime = !string.IsNullOrEmpty(grid[i][8]) ? Convert.ToInt32(grid[i][8]) : 0;
            row.NumDot = !string.IsNullOrEmpty(grid[i][9]) ? Convert.ToInt32(grid[i][9]) : 0;
            row.Aim = !string.IsNullOrEmpty(grid[i][10]) ? Convert.ToInt32(grid[i][10]) : 0;
            row.Through = !string.IsNullOrEmpty(grid[i][11]) ? Convert.ToInt32(grid[i][11]) : 0;
            row.NextAction = grid[i][12];
            row.EffectName = grid[i][13];
            row.AffectName = grid[i][14];
            rowList.Add(row);
        }
        isLoaded = true;
    }

    /// <summary>
    /// One action per CSV row; the int fields hold 0 where the cell was blank.
    /// </summary>
    public class Row
    {
        public string Key;
        public string Name;
        public string ProjectileName;
        public string Target;
        public string Type;
        public int Angle;
        public int Distance;
        public int Speed;
        public int HoldTime;
        public int NumDot;
        public int Aim;
        public int Through;
        public string NextAction;
        public string EffectName;
        public string AffectName;
    }
    public int NumRows()
    {
        return rowList.Count;
    }
    /// <summary>
    /// Null when i is at or past the row count; GetAt(4) on four rows returns null.
    /// </summary>
    public Row GetAt(int i)
    {
        if (rowList.Count <= i) return null;
        return rowList[i];
    }
    /// <summary>
    /// Key lookups compare with ==, exact and case-sensitive, and return the first row in file
    /// order with that key, or null.
    /// </summary>
    public Row Find_Key(string find)
    {
        return rowList.Find(x => x.Key == find);
    }
    public List<Row> FindAll_Key(string find)
    {
        return rowList.FindAll(x => x.Key == find);
    }
    public Row Find_Name(string find)
    {
        return rowList.Find(x => x.Name == find);
    }
    public List<Row> FindAll_Name(string find)
    {
        return rowList.FindAll(x => x.Name == find);
    }
    public Row Find_ProjectileName(string find)
    {
        return rowList.Find(x => x.ProjectileName == find);
    }
    public List<Row> FindAll_ProjectileName(string find)
    {
        return rowList.FindAll(x => x.ProjectileName == find);
    }
    public Row Find_Target(string find)
    {
        return rowList.Find(x => x.Target == find);
    }
    public List<Row> FindAll_Target(string find)
    {
        return rowList.FindAll(x => x.Target == find);
    }
    public Row Find_Type(string find)
    {
        return rowList.Find(x => x.Type == find);
    }
    public List<Row> FindAll_Type(string find)
    {
        return rowList.FindAll(x => x.Type == find);
    }
    /// <summary>
    /// Numeric lookups treat blanks as 0, so Find_Angle(0) also matches rows whose Angle cell was
    /// empty.
    /// </summary>
    public Row Find_Angle(int find)
    {
        return rowList.Find(x => x.Angle == find);
    }
    public List<Row> FindAll_Angle(int find)
    {
        return rowList.FindAll(x => x.Angle == find);
    }
    public Row Find_Distance(int find)
    {
        return rowList.Find(x => x.Distance == find);
    }
    public List<Row> FindAll_Distance(int find)
    {
        return rowList.FindAll(x => x.Distance == find);
    }
    public Row Find_Speed(int find)
    {
        return rowList.Find(x => x.Speed == find);
    }
    public List<Row> FindAll_Speed(int find)
    {
        return rowList.FindAll(x => x.Speed == find);
    }
    public Row Find_HoldTime(int find)
    {
        return rowList.Find(x => x.HoldTime == find);
    }
    public List<Row> FindAll_HoldTime(int find)
    {
        return rowList.FindAll(x => x.HoldTime == find);
    }
    public Row Find_NumDot(int find)
    {
        return rowList.Find(x => x.NumDot == find);
    }
    public List<Row> FindAll_NumDot(int find)
    {
        return rowList.FindAll(x => x.NumDot == find);
    }
    public Row Find_Aim(int find)
    {
        return rowList.Find(x => x.Aim == find);
    }
    public List<Row> FindAll_Aim(int find)
    {
        return rowList.FindAll(x => x.Aim == find);
    }
    public Row Find_Through(int find)
    {
        return rowList.Find(x => x.Through == find);
    }
    public List<Row> FindAll_Through(int find)
    {
        return rowList.FindAll(x => x.Through == find);
    }
    /// <summary>
    /// Matches the NextAction text as the parser returned it.
    /// </summary>
    public Row Find_NextAction(string find)
    {
        return rowList.Find(x => x.NextAction == find);
    }
    public List<Row> FindAll_NextAction(string find)
    {
        return rowList.FindAll(x => x.NextAction == find);
    }
    public Row Find_EffectName(string find)
    {
        return rowList.Find(x => x.EffectName == find);
    }
    public List<Row> FindAll_EffectName(string find)
    {
        return rowList.FindAll(x => x.EffectName == find);
    }
    public Row Find_AffectName(string find)
    {
        return rowList.Find(x => x.AffectName == find);
    }
    /// <summary>
    /// Like every FindAll lookup, returns a new list on each call, empty when no row's AffectName
    /// matches.
    /// </summary>
    public List<Row> FindAll_AffectName(string find)
    {
        return rowList.FindAll(x => x.AffectName == find);
    }
}
