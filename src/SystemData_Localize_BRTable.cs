/*
 * Holds a localization table parsed from CSV text, one Row per data line with keyword, name,
 * contents and tooltip columns. Load fills the list and sets the loaded flag, and lookups before
 * it find nothing. Every lookup scans the list in order by exact string match on one column.
 */
using System.Collections.Generic;
using UnityEngine;
using C2TPro;
using System;

public class SystemData_Localize_BRTable{

	bool isLoaded = false;

	List<Row> rowList = new List<Row>();
	
	public SystemData_Localize_BRTable(){
	}

	public bool IsLoaded(){
		return isLoaded;
	}
	
	public List<Row> GetRowList(){
		return rowList;
	}
	
	public void Load(string csv){
		// Clearing first makes a repeated Load replace the rows rather than append to them.
		rowList.Clear();
		string[][] cr = CsvParser.Parse(csv);
		// Starting at 1 skips the first parsed row; each later row needs at least four cells.
		for (int y = 1; y < cr.Length; y++) {
			Row r = new Row();
			r.Keyword = cr[y][0];
			r.Name = cr[y][1];
			r.Contents = cr[y][2];
			r.Tooltip = cr[y][3];
			rowList.Add(r);
		}
		isLoaded = true;
	}
	
	public int NumRows(){
		return rowList.Count;
	}
	
	public Row GetAt(int i){
		// An index at or past Count gives null, e.g. Count 3 and i 3.
		if(rowList.Count <= i){
			return null;
		}
		return rowList[i];
	}

	public Row Find_Keyword(string find){
		// Returns the first match or null; the FindAll variants return an empty list when nothing
		// matches.
		return rowList.Find(delegate(Row x){return x.Keyword == find; });
	}
	public List<Row> FindAll_Keyword(string find){
		return rowList.FindAll(delegate(Row x){return x.Keyword == find; });
	}

	public Row Find_Name(string find){
		return rowList.Find(delegate(Row x){return x.Name == find; });
	}
	public List<Row> FindAll_Name(string find){
		return rowList.FindAll(delegate(Row x){return x.Name == find; });
	}

	public Row Find_Contents(string find){
		return rowList.Find(delegate(Row x){return x.Contents == find; });
	}
	public List<Row> FindAll_Contents(string find){
		return rowList.FindAll(delegate(Row x){return x.Contents == find; });
	}

	public Row Find_Tooltip(string find){
		return rowList.Find(delegate(Row x){return x.Tooltip == find; });
	}
	public List<Row> FindAll_Tooltip(string find){
		return rowList.FindAll(delegate(Row x){return x.Tooltip == find; });
	}

	public class Row {
		
		public string Keyword;
		public string Name;
		public string Contents;
		public string Tooltip;

	}

}
