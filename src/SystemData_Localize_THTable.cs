/*
 * Holds localization rows parsed from CSV text, each keeping a row's first four columns as
 * Keyword, Name, Contents and Tooltip. Callers run Load first, then read rows by index or search
 * them by exact field match.
 */
using UnityEngine;
using System.Collections.Generic;
using C2TPro;

public class SystemData_Localize_THTable
{
	bool isLoaded;

	//Row List
	List<Row> rowList = new List<Row>();

	public SystemData_Localize_THTable() {
	}

	public bool IsLoaded() {
		return this.isLoaded;
	}

	public List<Row> GetRowList() {
		return this.rowList;
	}

	//Parse csv text into the row list
	public void Load(string csv) {
		// Clearing first makes a second Load replace the earlier rows instead of appending to
		// them.
		rowList.Clear ();
		string[][] csvParse = CsvParser.Parse (csv);
		// Starting at 1 skips the header row, and each later row needs at least four columns.
		for (int i = 1; i < csvParse.Length; i++) {
			Row _row = new Row ();

					//load 'Keyword'
			_row.Keyword = csvParse[i][0];
			
					//load 'Name'
			_row.Name = csvParse[i][1];
			
					//load 'Contents'
			_row.Contents = csvParse[i][2];
			
					//load 'Tooltip'
			_row.Tooltip = csvParse[i][3];
			
			rowList.Add (_row);
		}
		this.isLoaded = true;
	}

	public int NumRows() {
		return this.rowList.Count;
	}

	public Row GetAt(int i) {
		// An index at or past the count returns null, so with three rows GetAt(3) gives null.
		if (this.rowList.Count <= i)
			return null;
		return this.rowList[i];
	}

	/// <summary>
	/// Find returns the first row in load order whose field matches exactly, or null if none does,
	/// while the FindAll variants return every match, or an empty list.
	/// </summary>
	public Row Find_Keyword(string find) {
		return rowList.Find (x => x.Keyword == find);
	}
	public List<Row> FindAll_Keyword(string find) {
		return rowList.FindAll (x => x.Keyword == find);
	}
	public Row Find_Name(string find) {
		return rowList.Find (x => x.Name == find);
	}
	public List<Row> FindAll_Name(string find) {
		return rowList.FindAll (x => x.Name == find);
	}
	public Row Find_Contents(string find) {
		return rowList.Find (x => x.Contents == find);
	}
	public List<Row> FindAll_Contents(string find) {
		return rowList.FindAll (x => x.Contents == find);
	}
	public Row Find_Tooltip(string find) {
		return rowList.Find (x => x.Tooltip == find);
	}
	public List<Row> FindAll_Tooltip(string find) {
		return rowList.FindAll (x => x.Tooltip == find);
	}

	

	public class Row {
		
					//Keyword
				public string Keyword;
				
					//Name
				public string Name;
				
					//Contents
				public string Contents;
				
					//Tooltip
				public string Tooltip;
				
	}
}
