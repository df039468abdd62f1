/*
 * Loads a popup timing table from CSV text into rows of type name, delay, duration and fade, then
 * answers lookups over them. Load replaces any earlier rows and sets the loaded flag once every
 * line has been read. Each Find returns the first matching row in file order or null, and each
 * FindAll returns a new list of all matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace SA2
{
	public class SystemData_PopupTable
	{
		private bool isLoaded = false;
		private List<Row> rowList = new List<Row>();

		public SystemData_PopupTable()
		{
		}

		public bool IsLoaded()
		{
			return isLoaded;
		}

		public List<Row> GetRowList()
		{
			return rowList;
		}

		public void Load(string csv)
		{
			rowList.Clear();
			string[][] grid = C2TPro.CsvParser.Parse(csv);
			// Grid row 0 is the header and is skipped, so a header-only CSV gives an empty but
			// loaded table; each later row needs at least four cells, read by position.
			for (int i = 1 ; i < grid.Length ; i++) {
				Row row = new Row();
				row.Type = grid[i][0];
				// Read with the invariant culture, so "0.5" reads the same where the decimal separator
				// is a comma. An empty cell becomes 0.
				row.Delay = !string.IsNullOrEmpty(grid[i][1]) ? Convert.ToSingle(grid[i][1], System.Globalization.CultureInfo.InvariantCulture) : 0;
				row.Duration = !string.IsNullOrEmpty(grid[i][2]) ? Convert.ToSingle(grid[i][2], System.Globalization.CultureInfo.InvariantCulture) : 0;
				row.Fade = !string.IsNullOrEmpty(grid[i][3]) ? Convert.ToSingle(grid[i][3], System.Globalization.CultureInfo.InvariantCulture) : 0;
				rowList.Add(row);
			}
			isLoaded = true;
		}

		public int NumRows()
		{
			return rowList.Count;
		}

		/// <summary>
		/// Null only for an index at or past the end; a negative index reaches the list indexer,
		/// which throws.
		/// </summary>
		public Row GetAt(int i)
		{
			if (rowList.Count <= i) { return null; }
			return rowList[i];
		}

		// Find Type
		public Row Find_Type(string find)
		{
			return rowList.Find(x => x.Type == find);
		}
		public List<Row> FindAll_Type(string find)
		{
			return rowList.FindAll(x => x.Type == find);
		}

		// Find Delay
		public Row Find_Delay(float find)
		{
			// Exact float equality: a cell of 0.5 matches 0.5f, but a value computed at run time
			// can differ in its last bits and miss.
			return rowList.Find(x => x.Delay == find);
		}
		public List<Row> FindAll_Delay(float find)
		{
			return rowList.FindAll(x => x.Delay == find);
		}

		// Find Duration
		public Row Find_Duration(float find)
		{
			return rowList.Find(x => x.Duration == find);
		}
		public List<Row> FindAll_Duration(float find)
		{
			return rowList.FindAll(x => x.Duration == find);
		}

		// Find Fade
		public Row Find_Fade(float find)
		{
			return rowList.Find(x => x.Fade == find);
		}
		public List<Row> FindAll_Fade(float find)
		{
			return rowList.FindAll(x => x.Fade == find);
		}

		public class Row
		{
			public string Type;      // 팝업타입. PopupType
			public float  Delay;      // 팝업뜨기전 딜레이(초)
			public float  Duration;      // 팝업 지속시간(초)
			public float  Fade;      // 팝업 페이드아웃 시간(초)
		}
	}
}
