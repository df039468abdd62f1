/*
 * Parses CSV text into a list of integer rows of per-level bonus values and offers lookups over
 * that list. Load clears the list, skips the first parsed row, and converts the first eight cells
 * of each later row to ints, treating empty cells as zero. Until Load has run, the list is empty,
 * so lookups return null or empty lists. Each Find method returns the first row whose chosen
 * column equals the given value, and each FindAll returns every matching row in list order.
 * GetRowList hands out the live list, so changes a caller makes to it show up in this table.
 */
using System;
using System.Collections.Generic;
using C2TPro;

public class SystemData_PlayerSkillTable
{
	/// <summary>
	/// Becomes true only when a Load call reaches its end; no shown code sets it back to false.
	/// </summary>
	private bool isLoaded;

	private List<SystemData_PlayerSkillTable.Row> rowList = new List<SystemData_PlayerSkillTable.Row>();

	public SystemData_PlayerSkillTable()
	{
	}

	public bool IsLoaded()
	{
		return this.isLoaded;
	}

	public List<SystemData_PlayerSkillTable.Row> GetRowList()
	{
		return this.rowList;
	}

	public void Load(string csv)
	{
		this.rowList.Clear();
		string[][] array = CsvParser.Parse(csv);
		// Starting at 1 treats row 0 as a header and skips it, so a CSV holding only that row
		// leaves the list empty.
		for (int i = 1; i < array.Length; i++)
		{
			SystemData_PlayerSkillTable.Row row = new SystemData_PlayerSkillTable.Row();
			// An empty cell gives 0 and "12" gives 12. A non-numeric cell makes Convert.ToInt32
			// throw, which leaves the rows added so far in the list and isLoaded unchanged.
			row.SkillLevel = (string.IsNullOrEmpty(array[i][0])) ? 0 : Convert.ToInt32(array[i][0]);
			row.AddMaxHp = (string.IsNullOrEmpty(array[i][1])) ? 0 : Convert.ToInt32(array[i][1]);
			row.AddAttackPower = (string.IsNullOrEmpty(array[i][2])) ? 0 : Convert.ToInt32(array[i][2]);
			row.AddElementPower = (string.IsNullOrEmpty(array[i][3])) ? 0 : Convert.ToInt32(array[i][3]);
			row.AddAbnormalPower = (string.IsNullOrEmpty(array[i][4])) ? 0 : Convert.ToInt32(array[i][4]);
			row.AddDefensePower = (string.IsNullOrEmpty(array[i][5])) ? 0 : Convert.ToInt32(array[i][5]);
			row.AddElementResist = (string.IsNullOrEmpty(array[i][6])) ? 0 : Convert.ToInt32(array[i][6]);
			row.AddAbnormalImmune = (string.IsNullOrEmpty(array[i][7])) ? 0 : Convert.ToInt32(array[i][7]);
			this.rowList.Add(row);
		}
		this.isLoaded = true;
	}

	public int NumRows()
	{
		return this.rowList.Count;
	}

	public SystemData_PlayerSkillTable.Row GetAt(int i)
	{
		// Only the upper bound is checked. With Count 3, i = 3 returns null, but a negative i
		// reaches the indexer and throws ArgumentOutOfRangeException.
		if (this.rowList.Count <= i)
		{
			return null;
		}
		return this.rowList[i];
	}

	public SystemData_PlayerSkillTable.Row Find_SkillLevel(int find)
	{
		// List.Find scans in list order, so when skill levels repeat, the row that came earliest
		// in the CSV is returned; no match gives null.
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.SkillLevel == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_SkillLevel(int find)
	{
		// FindAll builds a new list, which is empty when nothing matches, so changing it does not
		// change the table.
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.SkillLevel == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddMaxHp(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddMaxHp == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddMaxHp(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddMaxHp == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddAttackPower(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddAttackPower == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddAttackPower(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddAttackPower == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddElementPower(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddElementPower == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddElementPower(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddElementPower == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddAbnormalPower(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddAbnormalPower == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddAbnormalPower(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddAbnormalPower == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddDefensePower(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddDefensePower == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddDefensePower(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddDefensePower == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddElementResist(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddElementResist == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddElementResist(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddElementResist == find);
	}

	public SystemData_PlayerSkillTable.Row Find_AddAbnormalImmune(int find)
	{
		return this.rowList.Find((SystemData_PlayerSkillTable.Row x) => x.AddAbnormalImmune == find);
	}

	public List<SystemData_PlayerSkillTable.Row> FindAll_AddAbnormalImmune(int find)
	{
		return this.rowList.FindAll((SystemData_PlayerSkillTable.Row x) => x.AddAbnormalImmune == find);
	}

	/// <summary>
	/// Holds one parsed CSV line, with the fields taking cells 0 through 7 in declaration order.
	/// </summary>
	public class Row
	{
		public int SkillLevel;

		public int AddMaxHp;

		public int AddAttackPower;

		public int AddElementPower;

		public int AddAbnormalPower;

		public int AddDefensePower;

		public int AddElementResist;

		public int AddAbnormalImmune;
	}
}
