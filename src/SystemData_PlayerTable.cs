/*
 * Turns a CSV level table into one row of player stats per line and answers lookups over it. Load
 * is the only writer: it clears rowList, parses the text with C2TPro.CsvParser, converts each data
 * line by column position and then sets the loaded flag, so callers should check IsLoaded before
 * reading. Each column has a Find returning the first row whose value equals the argument, or
 * null, and a FindAll returning a new list of all such rows in file order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SystemData_PlayerTable
{
	/// <summary>
	/// Stays false until a Load completes and is never reset, so after one good load a later Load
	/// that throws leaves it true over a partly filled list.
	/// </summary>
	private bool isLoaded = false;
	/// <summary>
	/// GetRowList hands out this same list, so edits made through it are seen by every Find call
	/// until the next Load clears it.
	/// </summary>
	private List<Row> rowList = new List<Row>();

	public SystemData_PlayerTable()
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
		// Each data row needs at least 19 cells, read by fixed position 0 through 18 in the same
		// order as Row's fields.
		for (int i = 1 ; i < grid.Length ; i++) {
			Row row = new Row();
			// Integer cells use the current culture; a blank cell gives 0, while text such as
			// "1.5" throws FormatException and stops the load with earlier rows already added.
			row.Level = !string.IsNullOrEmpty(grid[i][0]) ? Convert.ToInt32(grid[i][0]) : 0;
			// The two experience bounds are stored as cell text without conversion, so they are
			// never checked as numbers and their Find methods compare strings.
			row.Start_Exp = grid[i][1];
			row.End_Exp = grid[i][2];
			row.Max_HP = !string.IsNullOrEmpty(grid[i][3]) ? Convert.ToInt32(grid[i][3]) : 0;
			row.Max_ST = !string.IsNullOrEmpty(grid[i][4]) ? Convert.ToInt32(grid[i][4]) : 0;
			row.Max_ST_Recover = !string.IsNullOrEmpty(grid[i][5]) ? Convert.ToInt32(grid[i][5]) : 0;
			row.StunResist = !string.IsNullOrEmpty(grid[i][6]) ? Convert.ToInt32(grid[i][6]) : 0;
			row.WeakResist = !string.IsNullOrEmpty(grid[i][7]) ? Convert.ToInt32(grid[i][7]) : 0;
			row.PoisonResist = !string.IsNullOrEmpty(grid[i][8]) ? Convert.ToInt32(grid[i][8]) : 0;
			row.ExplosionResist = !string.IsNullOrEmpty(grid[i][9]) ? Convert.ToInt32(grid[i][9]) : 0;
			row.Force = !string.IsNullOrEmpty(grid[i][10]) ? Convert.ToInt32(grid[i][10]) : 0;
			row.Stabililty = !string.IsNullOrEmpty(grid[i][11]) ? Convert.ToInt32(grid[i][11]) : 0;
			row.DecStabililty = !string.IsNullOrEmpty(grid[i][12]) ? Convert.ToInt32(grid[i][12]) : 0;
			row.RoomMinLevel = !string.IsNullOrEmpty(grid[i][13]) ? Convert.ToInt32(grid[i][13]) : 0;
			row.RoomMaxLevel = !string.IsNullOrEmpty(grid[i][14]) ? Convert.ToInt32(grid[i][14]) : 0;
			row.QuickMinLevel = !string.IsNullOrEmpty(grid[i][15]) ? Convert.ToInt32(grid[i][15]) : 0;
			row.QuickMaxLevel = !string.IsNullOrEmpty(grid[i][16]) ? Convert.ToInt32(grid[i][16]) : 0;
			row.MemoryShard = !string.IsNullOrEmpty(grid[i][17]) ? Convert.ToInt32(grid[i][17]) : 0;
			row.SkillResetGold = !string.IsNullOrEmpty(grid[i][18]) ? Convert.ToInt32(grid[i][18]) : 0;
			rowList.Add(row);
		}
		isLoaded = true;
	}

	public int NumRows()
	{
		return rowList.Count;
	}

	/// <summary>
	/// Returns null for any index at or past the end, e.g. GetAt(19) on 19 rows; a negative index
	/// throws ArgumentOutOfRangeException from the list indexer.
	/// </summary>
	public Row GetAt(int i)
	{
		if (rowList.Count <= i) { return null; }
		return rowList[i];
	}

	// Find Level
	public Row Find_Level(int find)
	{
		// Rows are searched in file order and the first hit wins; because a blank level cell reads
		// as 0, Find_Level(0) returns the first row whose level is empty or zero.
		return rowList.Find(x => x.Level == find);
	}
	public List<Row> FindAll_Level(int find)
	{
		return rowList.FindAll(x => x.Level == find);
	}

	// Find Start_Exp
	public Row Find_Start_Exp(string find)
	{
		// Ordinal string equality on the raw text: with a cell of "100", Find_Start_Exp("100")
		// matches but Find_Start_Exp("0100") does not.
		return rowList.Find(x => x.Start_Exp == find);
	}
	public List<Row> FindAll_Start_Exp(string find)
	{
		return rowList.FindAll(x => x.Start_Exp == find);
	}

	// Find End_Exp
	public Row Find_End_Exp(string find)
	{
		return rowList.Find(x => x.End_Exp == find);
	}
	public List<Row> FindAll_End_Exp(string find)
	{
		return rowList.FindAll(x => x.End_Exp == find);
	}

	// Find Max_HP
	public Row Find_Max_HP(int find)
	{
		// Stat columns are not unique keys; when several levels share a value, Find returns the
		// earliest row and FindAll returns all of them in file order.
		return rowList.Find(x => x.Max_HP == find);
	}
	public List<Row> FindAll_Max_HP(int find)
	{
		return rowList.FindAll(x => x.Max_HP == find);
	}

	// Find Max_ST
	public Row Find_Max_ST(int find)
	{
		return rowList.Find(x => x.Max_ST == find);
	}
	public List<Row> FindAll_Max_ST(int find)
	{
		return rowList.FindAll(x => x.Max_ST == find);
	}

	// Find Max_ST_Recover
	public Row Find_Max_ST_Recover(int find)
	{
		return rowList.Find(x => x.Max_ST_Recover == find);
	}
	public List<Row> FindAll_Max_ST_Recover(int find)
	{
		return rowList.FindAll(x => x.Max_ST_Recover == find);
	}

	// Find StunResist
	public Row Find_StunResist(int find)
	{
		return rowList.Find(x => x.StunResist == find);
	}
	public List<Row> FindAll_StunResist(int find)
	{
		return rowList.FindAll(x => x.StunResist == find);
	}

	// Find WeakResist
	public Row Find_WeakResist(int find)
	{
		return rowList.Find(x => x.WeakResist == find);
	}
	public List<Row> FindAll_WeakResist(int find)
	{
		return rowList.FindAll(x => x.WeakResist == find);
	}

	// Find PoisonResist
	public Row Find_PoisonResist(int find)
	{
		return rowList.Find(x => x.PoisonResist == find);
	}
	public List<Row> FindAll_PoisonResist(int find)
	{
		return rowList.FindAll(x => x.PoisonResist == find);
	}

	// Find ExplosionResist
	public Row Find_ExplosionResist(int find)
	{
		return rowList.Find(x => x.ExplosionResist == find);
	}
	public List<Row> FindAll_ExplosionResist(int find)
	{
		return rowList.FindAll(x => x.ExplosionResist == find);
	}

	// Find Force
	public Row Find_Force(int find)
	{
		return rowList.Find(x => x.Force == find);
	}
	public List<Row> FindAll_Force(int find)
	{
		return rowList.FindAll(x => x.Force == find);
	}

	// Find Stabililty
	public Row Find_Stabililty(int find)
	{
		return rowList.Find(x => x.Stabililty == find);
	}
	public List<Row> FindAll_Stabililty(int find)
	{
		return rowList.FindAll(x => x.Stabililty == find);
	}

	// Find DecStabililty
	public Row Find_DecStabililty(int find)
	{
		return rowList.Find(x => x.DecStabililty == find);
	}
	public List<Row> FindAll_DecStabililty(int find)
	{
		return rowList.FindAll(x => x.DecStabililty == find);
	}

	// Find RoomMinLevel
	public Row Find_RoomMinLevel(int find)
	{
		return rowList.Find(x => x.RoomMinLevel == find);
	}
	public List<Row> FindAll_RoomMinLevel(int find)
	{
		return rowList.FindAll(x => x.RoomMinLevel == find);
	}

	// Find RoomMaxLevel
	public Row Find_RoomMaxLevel(int find)
	{
		return rowList.Find(x => x.RoomMaxLevel == find);
	}
	public List<Row> FindAll_RoomMaxLevel(int find)
	{
		return rowList.FindAll(x => x.RoomMaxLevel == find);
	}

	// Find QuickMinLevel
	public Row Find_QuickMinLevel(int find)
	{
		return rowList.Find(x => x.QuickMinLevel == find);
	}
	public List<Row> FindAll_QuickMinLevel(int find)
	{
		return rowList.FindAll(x => x.QuickMinLevel == find);
	}

	// Find QuickMaxLevel
	public Row Find_QuickMaxLevel(int find)
	{
		return rowList.Find(x => x.QuickMaxLevel == find);
	}
	public List<Row> FindAll_QuickMaxLevel(int find)
	{
		return rowList.FindAll(x => x.QuickMaxLevel == find);
	}

	// Find MemoryShard
	public Row Find_MemoryShard(int find)
	{
		return rowList.Find(x => x.MemoryShard == find);
	}
	public List<Row> FindAll_MemoryShard(int find)
	{
		return rowList.FindAll(x => x.MemoryShard == find);
	}

	// Find SkillResetGold
	public Row Find_SkillResetGold(int find)
	{
		return rowList.Find(x => x.SkillResetGold == find);
	}
	/// <summary>
	/// FindAll never returns null: with no match it gives an empty list, while Find gives null.
	/// </summary>
	public List<Row> FindAll_SkillResetGold(int find)
	{
		return rowList.FindAll(x => x.SkillResetGold == find);
	}

	/// <summary>
	/// Holds one CSV line; field order follows the column order used in Load.
	/// </summary>
	public class Row
	{
		public int    Level;      // 레벨 1~99
		public string Start_Exp;      // 시작 경험치
		public string End_Exp;      // 끝 경험치
		public int    Max_HP;      // 최대 HP
		public int    Max_ST;      // 최대 ST
		public int    Max_ST_Recover;      // 최대 ST 회복량
		public int    StunResist;      // 스턴저항 [%]
		public int    WeakResist;      // 약화저항 [%]
		public int    PoisonResist;      // 중독저항[%]
		public int    ExplosionResist;      // 폭발저항[%]
		public int    Force;      // 물리력
		public int    Stabililty;      // 안정성
		public int    DecStabililty;      // 균형회복 안정성 감소
		public int    RoomMinLevel;      // 감옥트리 최소레벨1 
		public int    RoomMaxLevel;      // 감옥트리 최대레벨50 
		public int    QuickMinLevel;      // 래피드게이트 최소레벨 50 
		public int    QuickMaxLevel;      // 래피드게이트 최대레벨 99 
		public int    MemoryShard;      // 기억파편
		public int    SkillResetGold;      // 스킬초기화 비용
	}
}
