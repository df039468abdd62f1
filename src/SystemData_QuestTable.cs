/*
 * Loads the quest table from CSV text into rows of quest settings and answers lookups by any
 * column. Load clears the rows, skips the header line, reads twelve cells per line by position and
 * then sets the loaded flag. Find methods return the first matching row in file order or null;
 * FindAll methods return a new list of every match.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SystemData_QuestTable
{
	private bool isLoaded = false;
	private List<Row> rowList = new List<Row>();

	public SystemData_QuestTable()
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
		// Each data line must supply cells 0 through 11; Index, QuestLevel, UnlockCount, LimitTime
		// and RecoveryPotion are converted to integers.
		for (int i = 1 ; i < grid.Length ; i++) {
			Row row = new Row();
			// A blank index becomes 0, so several unnumbered quests all answer to Find_Index(0); a
			// non-integer cell throws FormatException and ends the load part way.
			row.Index = !string.IsNullOrEmpty(grid[i][0]) ? Convert.ToInt32(grid[i][0]) : 0;
			row.Name = grid[i][1];
			row.QuestLevel = !string.IsNullOrEmpty(grid[i][2]) ? Convert.ToInt32(grid[i][2]) : 0;
			// QuestType, RewardItems, Scene, HuntedName, EventFlow and Localize are kept as raw
			// text; nothing here turns them into enums, reward objects or event lists.
			row.QuestType = grid[i][3];
			row.UnlockCount = !string.IsNullOrEmpty(grid[i][4]) ? Convert.ToInt32(grid[i][4]) : 0;
			row.LimitTime = !string.IsNullOrEmpty(grid[i][5]) ? Convert.ToInt32(grid[i][5]) : 0;
			row.RewardItems = grid[i][6];
			row.RecoveryPotion = !string.IsNullOrEmpty(grid[i][7]) ? Convert.ToInt32(grid[i][7]) : 0;
			row.Scene = grid[i][8];
			row.HuntedName = grid[i][9];
			row.EventFlow = grid[i][10];
			row.Localize = grid[i][11];
			rowList.Add(row);
		}
		// Set only after every line converted; a thrown conversion leaves the flag as it was and
		// the list holding the lines read so far.
		isLoaded = true;
	}

	public int NumRows()
	{
		return rowList.Count;
	}

	/// <summary>
	/// Null means an index at or past the end; a negative index throws from the list indexer.
	/// </summary>
	public Row GetAt(int i)
	{
		if (rowList.Count <= i) { return null; }
		return rowList[i];
	}

	// Find Index
	public Row Find_Index(int find)
	{
		// When two lines share an Index, only the earlier one is ever returned here; FindAll_Index
		// returns both.
		return rowList.Find(x => x.Index == find);
	}
	public List<Row> FindAll_Index(int find)
	{
		return rowList.FindAll(x => x.Index == find);
	}

	// Find Name
	public Row Find_Name(string find)
	{
		return rowList.Find(x => x.Name == find);
	}
	public List<Row> FindAll_Name(string find)
	{
		return rowList.FindAll(x => x.Name == find);
	}

	// Find QuestLevel
	public Row Find_QuestLevel(int find)
	{
		return rowList.Find(x => x.QuestLevel == find);
	}
	public List<Row> FindAll_QuestLevel(int find)
	{
		return rowList.FindAll(x => x.QuestLevel == find);
	}

	// Find QuestType
	public Row Find_QuestType(string find)
	{
		return rowList.Find(x => x.QuestType == find);
	}
	public List<Row> FindAll_QuestType(string find)
	{
		return rowList.FindAll(x => x.QuestType == find);
	}

	// Find UnlockCount
	public Row Find_UnlockCount(int find)
	{
		return rowList.Find(x => x.UnlockCount == find);
	}
	public List<Row> FindAll_UnlockCount(int find)
	{
		return rowList.FindAll(x => x.UnlockCount == find);
	}

	// Find LimitTime
	public Row Find_LimitTime(int find)
	{
		return rowList.Find(x => x.LimitTime == find);
	}
	public List<Row> FindAll_LimitTime(int find)
	{
		return rowList.FindAll(x => x.LimitTime == find);
	}

	// Find RewardItems
	public Row Find_RewardItems(string find)
	{
		// Matches the whole reward cell exactly and case-sensitively; searching for part of the
		// cell text finds nothing.
		return rowList.Find(x => x.RewardItems == find);
	}
	public List<Row> FindAll_RewardItems(string find)
	{
		return rowList.FindAll(x => x.RewardItems == find);
	}

	// Find RecoveryPotion
	public Row Find_RecoveryPotion(int find)
	{
		return rowList.Find(x => x.RecoveryPotion == find);
	}
	public List<Row> FindAll_RecoveryPotion(int find)
	{
		return rowList.FindAll(x => x.RecoveryPotion == find);
	}

	// Find Scene
	public Row Find_Scene(string find)
	{
		return rowList.Find(x => x.Scene == find);
	}
	public List<Row> FindAll_Scene(string find)
	{
		return rowList.FindAll(x => x.Scene == find);
	}

	// Find HuntedName
	public Row Find_HuntedName(string find)
	{
		return rowList.Find(x => x.HuntedName == find);
	}
	public List<Row> FindAll_HuntedName(string find)
	{
		return rowList.FindAll(x => x.HuntedName == find);
	}

	// Find EventFlow
	public Row Find_EventFlow(string find)
	{
		return rowList.Find(x => x.EventFlow == find);
	}
	public List<Row> FindAll_EventFlow(string find)
	{
		return rowList.FindAll(x => x.EventFlow == find);
	}

	// Find Localize
	public Row Find_Localize(string find)
	{
		return rowList.Find(x => x.Localize == find);
	}
	public List<Row> FindAll_Localize(string find)
	{
		return rowList.FindAll(x => x.Localize == find);
	}

	/// <summary>
	/// One instance per CSV line, filled in Load's column order and not checked against any other
	/// table.
	/// </summary>
	public class Row
	{
		public int    Index;      // 퀘스트 식별번호
		public string Name;      // 퀘스트 이름
		public int    QuestLevel;      // 퀘스트 레벨
		public string QuestType;      // 퀘스트 타입(QuestType)
		public int    UnlockCount;      // 클리어해야하는 언락 갯수
		public int    LimitTime;      // 퀘스트 제한시간(초)
		public string RewardItems;      // 퀘스트 클리어 보상
		public int    RecoveryPotion;      // 퀘스트 보상물품으로 제공되는 회복제(2인 퀘스트 한정)
		public string Scene;      // 씬명(Scene 테이블)
		public string HuntedName;      // 임무 타격목표명(EnemyName)
		public string EventFlow;      // 이벤트 흐름도 식별자
		public string Localize;      // 퀘스트 설명 텍스트 변경 식별자
	}
}
