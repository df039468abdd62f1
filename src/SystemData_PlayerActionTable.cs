////////////////////////////////////////////////////////////////////////
//
//  GENERATED USING CSV DOT NET
//
//  Changes to this file may cause incorrect behavior and will be lost
//  if the code is regenerated.  
//
////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using C2TPro;

/// <summary>
/// Holds player action rows read from CSV text. Rows are kept in file order, and each lookup is a
/// linear scan that compares one column with ==.
/// </summary>
public class SystemData_PlayerActionTable {
	/// <summary>
	/// Fields match CSV columns 0 to 14: five text columns, then seven int columns, then three text
	/// columns, in the order Load assigns them.
	/// </summary>
	public class Row {
		public  string  Key;
		public  string  Name;
		public  string  ProjectileName;
		public  string  Target;
		public  string  Type;
		public  int Angle;
		public  int Distance;
		public  int Speed;
		public  int HoldTime;
		public  int NumDot;
		public  int Aim;
		public  int Through;
		/// <summary>
		/// NextAction, EffectName and AffectName hold text as read, and nothing here resolves them
		/// to other rows or objects.
		/// </summary>
		public  string  NextAction;
		public  string  EffectName;
		public  string  AffectName;
	}

	/// <summary>
	/// True only after a whole Load has finished. A conversion failure during a later Load leaves
	/// it at its earlier value while rowList is partly refilled.
	/// </summary>
	private bool isLoaded = false;
	/// <summary>
	/// This list is returned directly by GetRowList, so outside edits change what every Find method
	/// sees.
	/// </summary>
	private List<Row> rowList = new List<Row>();

	public SystemData_PlayerActionTable() {
	}

	public bool IsLoaded() {
		return isLoaded;
	}

	public List<Row> GetRowList() {
		return rowList;
	}

	/// <summary>
	/// Old rows are cleared before parsing, so a second Load replaces the table. The first grid row
	/// is dropped as the header. Every remaining row needs at least 15 cells, or indexing row[14]
	/// throws IndexOutOfRangeException.
	/// </summary>
	public void Load(string csv) {
		// Clear list
		rowList.Clear();

		// Parse csv into vector of vector of strings
		string[][] grid = CsvParser.Parse(csv);

		// Chomp header row
		for (int i = 1; i < grid.Length; i++) {
			// Each row is an array of strings
			string[] row = grid[i];

			// Create object and stuff into it
			Row r = new Row();

			// Text columns are stored without trimming or conversion, so spaces inside a cell
			// affect later Find comparisons.
			r.Key =  row[0];
			r.Name =  row[1];
			r.ProjectileName =  row[2];
			r.Target =  row[3];
			r.Type =  row[4];
			// Each int column turns null or empty into 0: "" gives 0 and "90" gives 90. Text such
			// as "90.5" or "abc" throws FormatException, and values beyond the int range throw
			// OverflowException, which stops the whole Load.
			r.Angle = string.IsNullOrEmpty(row[5]) ?  0 : Convert.ToInt32(row[5]);
			r.Distance = string.IsNullOrEmpty(row[6]) ?  0 : Convert.ToInt32(row[6]);
			r.Speed = string.IsNullOrEmpty(row[7]) ?  0 : Convert.ToInt32(row[7]);
			r.HoldTime = string.IsNullOrEmpty(row[8]) ?  0 : Convert.ToInt32(row[8]);
			r.NumDot = string.IsNullOrEmpty(row[9]) ?  0 : Convert.ToInt32(row[9]);
			r.Aim = string.IsNullOrEmpty(row[10]) ?  0 : Convert.ToInt32(row[10]);
			r.Through = string.IsNullOrEmpty(row[11]) ?  0 : Convert.ToInt32(row[11]);
			r.NextAction =  row[12];
			r.EffectName =  row[13];
			r.AffectName =  row[14];

			// Stuff into rowList
			rowList.Add(r);
		}

		// Reached only when every row converted without an exception.
		isLoaded = true;
	}

	public int NumRows() {
		return rowList.Count;
	}

	/// <summary>
	/// Any i of Count or more returns null, so with 4 rows, indexes 0 to 3 return rows and 4
	/// returns null. Negative indexes are not caught here, and the list indexer throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public Row GetAt(int i) {
		if (rowList.Count <= i) {
			return null;
		}
		return (Row) rowList[i];
	}

	/// <summary>
	/// Returns the earliest row with this Key, or null. Duplicate keys are not rejected, so later
	/// rows with the same Key can be reached only through FindAll_Key.
	/// </summary>
	public Row Find_Key(string find) {
		return rowList.Find(
			delegate(Row r) { return r.Key == find; }
		);
	}

	/// <summary>
	/// The result is a fresh list, empty when no row matches, so callers can test Count without a
	/// null check.
	/// </summary>
	public List<Row> FindAll_Key(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Key == find; }
		);
	}

	public Row Find_Name(string find) {
		return rowList.Find(
			delegate(Row r) { return r.Name == find; }
		);
	}

	public List<Row> FindAll_Name(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Name == find; }
		);
	}

	/// <summary>
	/// Ordinal, case-sensitive equality. A null search value matches only rows whose cell came back
	/// null from the parser.
	/// </summary>
	public Row Find_ProjectileName(string find) {
		return rowList.Find(
			delegate(Row r) { return r.ProjectileName == find; }
		);
	}

	public List<Row> FindAll_ProjectileName(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.ProjectileName == find; }
		);
	}

	public Row Find_Target(string find) {
		return rowList.Find(
			delegate(Row r) { return r.Target == find; }
		);
	}

	public List<Row> FindAll_Target(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Target == find; }
		);
	}

	public Row Find_Type(string find) {
		return rowList.Find(
			delegate(Row r) { return r.Type == find; }
		);
	}

	public List<Row> FindAll_Type(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Type == find; }
		);
	}

	/// <summary>
	/// Since blank int cells load as 0, Find_Angle(0) cannot tell an explicit 0 from an empty cell.
	/// </summary>
	public Row Find_Angle(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Angle == find; }
		);
	}

	public List<Row> FindAll_Angle(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Angle == find; }
		);
	}

	public Row Find_Distance(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Distance == find; }
		);
	}

	public List<Row> FindAll_Distance(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Distance == find; }
		);
	}

	public Row Find_Speed(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Speed == find; }
		);
	}

	public List<Row> FindAll_Speed(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Speed == find; }
		);
	}

	public Row Find_HoldTime(int find) {
		return rowList.Find(
			delegate(Row r) { return r.HoldTime == find; }
		);
	}

	public List<Row> FindAll_HoldTime(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.HoldTime == find; }
		);
	}

	public Row Find_NumDot(int find) {
		return rowList.Find(
			delegate(Row r) { return r.NumDot == find; }
		);
	}

	public List<Row> FindAll_NumDot(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.NumDot == find; }
		);
	}

	public Row Find_Aim(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Aim == find; }
		);
	}

	public List<Row> FindAll_Aim(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Aim == find; }
		);
	}

	public Row Find_Through(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Through == find; }
		);
	}

	public List<Row> FindAll_Through(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Through == find; }
		);
	}

	/// <summary>
	/// Compares the raw NextAction text with the given string and returns the first such row in CSV
	/// order.
	/// </summary>
	public Row Find_NextAction(string find) {
		return rowList.Find(
			delegate(Row r) { return r.NextAction == find; }
		);
	}

	public List<Row> FindAll_NextAction(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.NextAction == find; }
		);
	}

	public Row Find_EffectName(string find) {
		return rowList.Find(
			delegate(Row r) { return r.EffectName == find; }
		);
	}

	public List<Row> FindAll_EffectName(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.EffectName == find; }
		);
	}

	public Row Find_AffectName(string find) {
		return rowList.Find(
			delegate(Row r) { return r.AffectName == find; }
		);
	}

	/// <summary>
	/// Like the other FindAll methods, this scans all rows and keeps CSV order in its result.
	/// </summary>
	public List<Row> FindAll_AffectName(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.AffectName == find; }
		);
	}
}
