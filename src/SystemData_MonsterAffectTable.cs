/*
 * Loads a monster affect table from CSV text into memory and answers lookups against it. Load
 * clears the list, parses the text with C2TPro.CsvParser.Parse, skips grid row 0, and maps each
 * later row into a Row by fixed column position before setting the loaded flag. Every getter and
 * every Find or FindAll method reads the same rowList, so lookups made before Load see an empty
 * table. Each Find method scans in file order and returns the first match or null. Each FindAll
 * method returns a new list of every match, which is empty when nothing matches.
 */
using System.Collections.Generic;

public class SystemData_MonsterAffectTable
{
    /// <summary>
    /// Set to true only after the parsing loop finishes. Load never sets it back to false, so if a
    /// later Load throws partway through, it still reads true while rowList holds only the rows
    /// parsed before the failure.
    /// </summary>
    bool isLoaded = false;
    /// <summary>
    /// This is the only store for the table. GetRowList hands out this same instance, so a caller
    /// that edits the returned list changes what every lookup sees.
    /// </summary>
    List<Row> rowList = new List<Row>();

    public SystemData_MonsterAffectTable()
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


    /// <summary>
    /// Each data row must have at least 23 cells (indexes 0 to 22), or indexing throws
    /// IndexOutOfRangeException. Integer cells with text go through Convert.ToInt32, which throws
    /// FormatException on non-numeric text. Null or empty integer cells become 0.
    /// </summary>
    public void Load(string csv)
    {
        // Clearing first makes a repeated Load replace the earlier contents instead of appending
        // to them.
        rowList.Clear();

        string[][] grid = C2TPro.CsvParser.Parse(csv);

        // Starting at 1 treats grid row 0 as a header. For example, a 4-row grid yields 3 Rows,
        // and a 1-row grid yields an empty table that is still marked as loaded.
        for (int i = 1; i < grid.Length; i++)
        {
            Row row = new Row();

			// The text columns (0 to 2, 21 and 22) are stored unconverted, so an empty cell stays
			// empty rather than taking a default.
			row. Name = grid[i][0];

			row. Type = grid[i][1];

			row. DestructionType = grid[i][2];

			// Worked cases for this and the following integer columns: "12" gives 12, an empty
			// cell gives 0, and "abc" throws before the row is added.
			row. Fatal = !string.IsNullOrEmpty(grid[i][3]) ? System.Convert.ToInt32(grid[i][3]) : 0;

			row. AttackRate = !string.IsNullOrEmpty(grid[i][4]) ? System.Convert.ToInt32(grid[i][4]) : 0;

			row. ElementRate = !string.IsNullOrEmpty(grid[i][5]) ? System.Convert.ToInt32(grid[i][5]) : 0;

			row. AbnormalRate = !string.IsNullOrEmpty(grid[i][6]) ? System.Convert.ToInt32(grid[i][6]) : 0;

			row. DefenseRate = !string.IsNullOrEmpty(grid[i][7]) ? System.Convert.ToInt32(grid[i][7]) : 0;

			row. NormalAttackLevel = !string.IsNullOrEmpty(grid[i][8]) ? System.Convert.ToInt32(grid[i][8]) : 0;

			row. GuardAttackLevel = !string.IsNullOrEmpty(grid[i][9]) ? System.Convert.ToInt32(grid[i][9]) : 0;

			row. Force = !string.IsNullOrEmpty(grid[i][10]) ? System.Convert.ToInt32(grid[i][10]) : 0;

			row. Rage = !string.IsNullOrEmpty(grid[i][11]) ? System.Convert.ToInt32(grid[i][11]) : 0;

			row. HitAniStep = !string.IsNullOrEmpty(grid[i][12]) ? System.Convert.ToInt32(grid[i][12]) : 0;

			row. PoisonRate = !string.IsNullOrEmpty(grid[i][13]) ? System.Convert.ToInt32(grid[i][13]) : 0;

			row. WeakRate = !string.IsNullOrEmpty(grid[i][14]) ? System.Convert.ToInt32(grid[i][14]) : 0;

			row. ExplosionRate = !string.IsNullOrEmpty(grid[i][15]) ? System.Convert.ToInt32(grid[i][15]) : 0;

			row. Defensible = !string.IsNullOrEmpty(grid[i][16]) ? System.Convert.ToInt32(grid[i][16]) : 0;

			row. Parryable = !string.IsNullOrEmpty(grid[i][17]) ? System.Convert.ToInt32(grid[i][17]) : 0;

			row. HoldTime = !string.IsNullOrEmpty(grid[i][18]) ? System.Convert.ToInt32(grid[i][18]) : 0;

			row. NumDot = !string.IsNullOrEmpty(grid[i][19]) ? System.Convert.ToInt32(grid[i][19]) : 0;

			row. OptimalDistance = !string.IsNullOrEmpty(grid[i][20]) ? System.Convert.ToInt32(grid[i][20]) : 0;

			row. EffectName = grid[i][21];

			row. EffectDummyName = grid[i][22];


            rowList.Add(row);
        }
        // Reached only if every row converted, so true means the last Load completed.
        isLoaded = true;
    }

    public int NumRows()
    {
        return rowList.Count;
    }

    /// <summary>
    /// Only the upper bound is checked. With Count 3, GetAt(3) returns null and GetAt(2) returns
    /// the last row, but a negative index reaches the list indexer and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Row GetAt(int i)
    {
        if (rowList.Count <= i)
            return null;
        return rowList[i] as Row;
    }

    /// <summary>
    /// The string == test is ordinal and case-sensitive. If several rows share a name, only the
    /// earliest in file order is returned.
    /// </summary>
    public Row Find_Name(string find)
    {
        return rowList.Find(x => x.Name == find) as Row;
    }
    /// <summary>
    /// Builds a fresh list on each call, preserving file order.
    /// </summary>
    public List<Row> FindAll_Name(string find)
    {
        return rowList.FindAll(x => x.Name == find);
    }


    public Row Find_Type(string find)
    {
        return rowList.Find(x => x.Type == find) as Row;
    }

    public List<Row> FindAll_Type(string find)
    {
        return rowList.FindAll(x => x.Type == find);
    }

    public Row Find_DestructionType(string find)
    {
        return rowList.Find(x => x.DestructionType == find) as Row;
    }
    public List<Row> FindAll_DestructionType(string find)
    {
        return rowList.FindAll(x => x.DestructionType == find);
    }


    /// <summary>
    /// Because blank integer cells load as 0, searching for 0 here or in any other integer finder
    /// matches both explicit zeros and empty cells.
    /// </summary>
    public Row Find_Fatal(int find)
    {
        return rowList.Find(x => x.Fatal == find) as Row;
    }

    /// <summary>
    /// A linear pass over every row on each call, with no index or caching.
    /// </summary>
    public List<Row> FindAll_Fatal(int find)
    {
        return rowList.FindAll(x => x.Fatal == find);
    }

    public Row Find_AttackRate(int find)
    {
        return rowList.Find(x => x.AttackRate == find) as Row;
    }

    public List<Row> FindAll_AttackRate(int find)
    {
        return rowList.FindAll(x => x.AttackRate == find);
    }

    public Row Find_ElementRate(int find)
    {
        return rowList.Find(x => x.ElementRate == find) as Row;
    }

    public List<Row> FindAll_ElementRate(int find)
    {
        return rowList.FindAll(x => x.ElementRate == find);
    }

    public Row Find_AbnormalRate(int find)
    {
        return rowList.Find(x => x.AbnormalRate == find) as Row;
    }

    public List<Row> FindAll_AbnormalRate(int find)
    {
        return rowList.FindAll(x => x.AbnormalRate == find);
    }

    public Row Find_DefenseRate(int find)
    {
        return rowList.Find(x => x.DefenseRate == find) as Row;
    }

    public List<Row> FindAll_DefenseRate(int find)
    {
        return rowList.FindAll(x => x.DefenseRate == find);
    }

    public Row Find_NormalAttackLevel(int find)
    {
        return rowList.Find(x => x.NormalAttackLevel == find) as Row;
    }

    public List<Row> FindAll_NormalAttackLevel(int find)
    {
        return rowList.FindAll(x => x.NormalAttackLevel == find);
    }

    public Row Find_GuardAttackLevel(int find)
    {
        return rowList.Find(x => x.GuardAttackLevel == find) as Row;
    }

    public List<Row> FindAll_GuardAttackLevel(int find)
    {
        return rowList.FindAll(x => x.GuardAttackLevel == find);
    }

    public Row Find_Force(int find)
    {
        return rowList.Find(x => x.Force == find) as Row;
    }

    public List<Row> FindAll_Force(int find)
    {
        return rowList.FindAll(x => x.Force == find);
    }

    public Row Find_Rage(int find)
    {
        return rowList.Find(x => x.Rage == find) as Row;
    }

    public List<Row> FindAll_Rage(int find)
    {
        return rowList.FindAll(x => x.Rage == find);
    }

    public Row Find_HitAniStep(int find)
    {
        return rowList.Find(x => x.HitAniStep == find) as Row;
    }

    public List<Row> FindAll_HitAniStep(int find)
    {
        return rowList.FindAll(x => x.HitAniStep == find);
    }

    public Row Find_PoisonRate(int find)
    {
        return rowList.Find(x => x.PoisonRate == find) as Row;
    }

    public List<Row> FindAll_PoisonRate(int find)
    {
        return rowList.FindAll(x => x.PoisonRate == find);
    }

    public Row Find_WeakRate(int find)
    {
        return rowList.Find(x => x.WeakRate == find) as Row;
    }

    public List<Row> FindAll_WeakRate(int find)
    {
        return rowList.FindAll(x => x.WeakRate == find);
    }

    public Row Find_ExplosionRate(int find)
    {
        return rowList.Find(x => x.ExplosionRate == find) as Row;
    }

    public List<Row> FindAll_ExplosionRate(int find)
    {
        return rowList.FindAll(x => x.ExplosionRate == find);
    }

    public Row Find_Defensible(int find)
    {
        return rowList.Find(x => x.Defensible == find) as Row;
    }

    public List<Row> FindAll_Defensible(int find)
    {
        return rowList.FindAll(x => x.Defensible == find);
    }

    public Row Find_Parryable(int find)
    {
        return rowList.Find(x => x.Parryable == find) as Row;
    }

    public List<Row> FindAll_Parryable(int find)
    {
        return rowList.FindAll(x => x.Parryable == find);
    }

    public Row Find_HoldTime(int find)
    {
        return rowList.Find(x => x.HoldTime == find) as Row;
    }

    public List<Row> FindAll_HoldTime(int find)
    {
        return rowList.FindAll(x => x.HoldTime == find);
    }

    public Row Find_NumDot(int find)
    {
        return rowList.Find(x => x.NumDot == find) as Row;
    }

    public List<Row> FindAll_NumDot(int find)
    {
        return rowList.FindAll(x => x.NumDot == find);
    }

    public Row Find_OptimalDistance(int find)
    {
        return rowList.Find(x => x.OptimalDistance == find) as Row;
    }

    public List<Row> FindAll_OptimalDistance(int find)
    {
        return rowList.FindAll(x => x.OptimalDistance == find);
    }

    /// <summary>
    /// Compared with string ==, so the match depends on the exact stored cell text, with no
    /// trimming or case folding.
    /// </summary>
    public Row Find_EffectName(string find)
    {
        return rowList.Find(x => x.EffectName == find) as Row;
    }
    public List<Row> FindAll_EffectName(string find)
    {
        return rowList.FindAll(x => x.EffectName == find);
    }


    public Row Find_EffectDummyName(string find)
    {
        return rowList.Find(x => x.EffectDummyName == find) as Row;
    }
    public List<Row> FindAll_EffectDummyName(string find)
    {
        return rowList.FindAll(x => x.EffectDummyName == find);
    }
    



    /// <summary>
    /// A mutable record whose fields, in declaration order, correspond to CSV columns 0 through 22
    /// as assigned in Load. It does no validation of its own.
    /// </summary>
    public class Row
    {

		public string Name;

		public string Type;

		public string DestructionType;

		/// <summary>
		/// Fields from here to OptimalDistance hold the Convert.ToInt32 result, or 0 when the cell
		/// was empty.
		/// </summary>
		public int Fatal;

		public int AttackRate;

		public int ElementRate;

		public int AbnormalRate;

		public int DefenseRate;

		public int NormalAttackLevel;

		public int GuardAttackLevel;

		public int Force;

		public int Rage;

		public int HitAniStep;

		public int PoisonRate;

		public int WeakRate;

		public int ExplosionRate;

		public int Defensible;

		public int Parryable;

		public int HoldTime;

		public int NumDot;

		public int OptimalDistance;

		/// <summary>
		/// Along with EffectDummyName, this holds the raw text of columns 21 and 22.
		/// </summary>
		public string EffectName;

		public string EffectDummyName;

    }

}
