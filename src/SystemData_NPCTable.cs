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
/// Holds NPC rows read from CSV text. Before Load runs, the list is empty and IsLoaded returns
/// false. Every lookup scans rowList linearly in CSV order.
/// </summary>
public class SystemData_NPCTable {
	/// <summary>
	/// Fields match CSV columns 0 to 11 in the order Load reads them, so reordering columns in the
	/// file puts values into the wrong fields or makes an int conversion throw.
	/// </summary>
	public class Row {
		public  int Index;
		public  string  Name;
		public  int Level;
		public  int Weapon;
		public  int Head;
		public  int Upper;
		public  int Lower;
		public  int Gloves;
		public  int Boots;
		public  int EquipmentsUpgrade;
		/// <summary>
		/// Skills stays as the raw cell text; nothing here splits it into an NPC_Skills list.
		/// </summary>
		public  string  Skills;
		public  string  Localize;
	}

	/// <summary>
	/// Becomes true only after Load's loop finishes. If a cell fails to convert, it keeps its
	/// previous value while rowList holds only the rows added before the failure.
	/// </summary>
	private bool isLoaded = false;
	/// <summary>
	/// GetRowList hands out this same list, so changes a caller makes to it change the table.
	/// </summary>
	private List<Row> rowList = new List<Row>();

	public SystemData_NPCTable() {
	}

	public bool IsLoaded() {
		return isLoaded;
	}

	public List<Row> GetRowList() {
		return rowList;
	}

	/// <summary>
	/// Calling Load again clears the old rows first, so it replaces the table rather than
	/// appending. Grid row 0 is taken as the header and skipped. Any row with fewer than 12 cells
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

			// Null or empty cells become 0, so "" gives 0 and "12" gives 12. Non-numeric text
			// makes Convert.ToInt32 throw FormatException, and numbers outside the int range throw
			// OverflowException.
			r.Index = string.IsNullOrEmpty(row[0]) ?  0 : Convert.ToInt32(row[0]);
			r.Name =  row[1];
			r.Level = string.IsNullOrEmpty(row[2]) ?  0 : Convert.ToInt32(row[2]);
			r.Weapon = string.IsNullOrEmpty(row[3]) ?  0 : Convert.ToInt32(row[3]);
			r.Head = string.IsNullOrEmpty(row[4]) ?  0 : Convert.ToInt32(row[4]);
			r.Upper = string.IsNullOrEmpty(row[5]) ?  0 : Convert.ToInt32(row[5]);
			r.Lower = string.IsNullOrEmpty(row[6]) ?  0 : Convert.ToInt32(row[6]);
			r.Gloves = string.IsNullOrEmpty(row[7]) ?  0 : Convert.ToInt32(row[7]);
			r.Boots = string.IsNullOrEmpty(row[8]) ?  0 : Convert.ToInt32(row[8]);
			r.EquipmentsUpgrade = string.IsNullOrEmpty(row[9]) ?  0 : Convert.ToInt32(row[9]);
			r.Skills =  row[10];
			r.Localize =  row[11];

			// Stuff into rowList
			rowList.Add(r);
		}

		// Set last, so a true value means every data row parsed.
		isLoaded = true;
	}

	public int NumRows() {
		return rowList.Count;
	}

	/// <summary>
	/// Returns null when i is at or past the end: with 3 rows, GetAt(3) is null. A negative i
	/// passes this check, and the list indexer then throws ArgumentOutOfRangeException.
	/// </summary>
	public Row GetAt(int i) {
		if (rowList.Count <= i) {
			return null;
		}
		return (Row) rowList[i];
	}

	/// <summary>
	/// Returns the first row in CSV order whose Index matches, or null. Index is not checked for
	/// uniqueness, so duplicates are reachable only through FindAll_Index.
	/// </summary>
	public Row Find_Index(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Index == find; }
		);
	}

	/// <summary>
	/// Returns a new list that is empty, not null, when nothing matches.
	/// </summary>
	public List<Row> FindAll_Index(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Index == find; }
		);
	}

	/// <summary>
	/// The == operator on strings is ordinal and case-sensitive, so "Guard" does not match "guard".
	/// </summary>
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
	/// Blank int cells were loaded as 0, so searching for 0 also matches rows whose cell was empty.
	/// </summary>
	public Row Find_Level(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Level == find; }
		);
	}

	public List<Row> FindAll_Level(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Level == find; }
		);
	}

	public Row Find_Weapon(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Weapon == find; }
		);
	}

	public List<Row> FindAll_Weapon(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Weapon == find; }
		);
	}

	public Row Find_Head(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Head == find; }
		);
	}

	public List<Row> FindAll_Head(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Head == find; }
		);
	}

	public Row Find_Upper(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Upper == find; }
		);
	}

	public List<Row> FindAll_Upper(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Upper == find; }
		);
	}

	public Row Find_Lower(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Lower == find; }
		);
	}

	public List<Row> FindAll_Lower(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Lower == find; }
		);
	}

	public Row Find_Gloves(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Gloves == find; }
		);
	}

	public List<Row> FindAll_Gloves(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Gloves == find; }
		);
	}

	public Row Find_Boots(int find) {
		return rowList.Find(
			delegate(Row r) { return r.Boots == find; }
		);
	}

	public List<Row> FindAll_Boots(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Boots == find; }
		);
	}

	public Row Find_EquipmentsUpgrade(int find) {
		return rowList.Find(
			delegate(Row r) { return r.EquipmentsUpgrade == find; }
		);
	}

	public List<Row> FindAll_EquipmentsUpgrade(int find) {
		return rowList.FindAll(
			delegate(Row r) { return r.EquipmentsUpgrade == find; }
		);
	}

	/// <summary>
	/// Compares the whole raw Skills text, so entries with the same skills written in a different
	/// order or spacing do not match.
	/// </summary>
	public Row Find_Skills(string find) {
		return rowList.Find(
			delegate(Row r) { return r.Skills == find; }
		);
	}

	public List<Row> FindAll_Skills(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Skills == find; }
		);
	}

	public Row Find_Localize(string find) {
		return rowList.Find(
			delegate(Row r) { return r.Localize == find; }
		);
	}

	/// <summary>
	/// Matches the Localize cell exactly as read; a null search value matches only rows whose cell
	/// is null.
	/// </summary>
	public List<Row> FindAll_Localize(string find) {
		return rowList.FindAll(
			delegate(Row r) { return r.Localize == find; }
		);
	}
}
