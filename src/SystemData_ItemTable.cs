/*
 * Loads an item table from CSV text into a list of typed rows and answers lookups on any single
 * column. Load clears the list, skips the header line, and maps 33 fields of each line by position
 * into a Row. Numeric cells become ints, with blanks read as 0, and the loaded flag is set once
 * all lines are done. Each Find_ method returns the first row in file order whose column equals
 * the argument, or null. Each FindAll_ method returns a new list of every such row, which is empty
 * when none match. Before Load runs the list is empty, so every lookup returns null or an empty
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using C2TPro;

public class SystemData_ItemTable
{
	/// <summary>
	/// Becomes true only when a Load runs to the end. If a conversion or a short line throws
	/// midway, the flag keeps its previous value while rowList holds only the rows read so far.
	/// </summary>
	bool isLoaded = false;

	// CSVファイルのパース用の行リスト
	List<Row> rowList = new List<Row>();

	// コンストラクタ
	public SystemData_ItemTable()
	{
	}

	// ロードしているか
	public bool	IsLoaded()
	{
		return isLoaded;
	}

	// 行リストを取得
	public List<Row>	GetRowList()
	{
		// Hands out the list itself, not a copy. A caller that adds or removes rows changes what
		// NumRows, GetAt and every search see, and a later Load clears this same list.
		return rowList;
	}

	// CSVファイルのロード
	public void	Load(string csv)
	{
		// 行リストのクリア
		rowList.Clear();
		// Row 0 of the parse result is treated as the header and is never stored. The loop below
		// starts at 1 for that reason.
		string[] [] parse = CsvParser.Parse(csv);
		// Each line after the header must have at least 33 fields, because indexes 0 to 32 are
		// read without checks. A shorter line throws IndexOutOfRangeException and ends the load.
		for(int i=1; i<parse.Length; i++)
		{
			Row row = new Row();
			// Every numeric column uses this pattern. A null or empty cell becomes 0; otherwise
			// Convert.ToInt32 parses it. So "12" gives 12 and "" gives 0, while "1.5" or "abc"
			// throws FormatException and a value outside the int range throws OverflowException.
			row.Index = !string.IsNullOrEmpty(parse[i][0]) ? System.Convert.ToInt32(parse[i][0]) : 0;
			row.Name = parse[i][1];
			row.Category = parse[i][2];
			row.Type = parse[i][3];
			row.Group = parse[i][4];
			// Because blanks are stored as 0, a blank Grade cannot be told apart from an explicit
			// 0 once loading is done.
			row.Grade = !string.IsNullOrEmpty(parse[i][5]) ? System.Convert.ToInt32(parse[i][5]) : 0;
			row.SellPrice = !string.IsNullOrEmpty(parse[i][6]) ? System.Convert.ToInt32(parse[i][6]) : 0;
			row.ElementType = parse[i][7];
			row.AbnormalType = parse[i][8];
			row.GuardLevel = !string.IsNullOrEmpty(parse[i][9]) ? System.Convert.ToInt32(parse[i][9]) : 0;
			row.Force = !string.IsNullOrEmpty(parse[i][10]) ? System.Convert.ToInt32(parse[i][10]) : 0;
			row.AttackPower = !string.IsNullOrEmpty(parse[i][11]) ? System.Convert.ToInt32(parse[i][11]) : 0;
			row.ElementPower = !string.IsNullOrEmpty(parse[i][12]) ? System.Convert.ToInt32(parse[i][12]) : 0;
			row.AbnormalPower = !string.IsNullOrEmpty(parse[i][13]) ? System.Convert.ToInt32(parse[i][13]) : 0;
			row.CriticalRate = !string.IsNullOrEmpty(parse[i][14]) ? System.Convert.ToInt32(parse[i][14]) : 0;
			row.Stability = !string.IsNullOrEmpty(parse[i][15]) ? System.Convert.ToInt32(parse[i][15]) : 0;
			row.DefensePower = !string.IsNullOrEmpty(parse[i][16]) ? System.Convert.ToInt32(parse[i][16]) : 0;
			row.FireResist = !string.IsNullOrEmpty(parse[i][17]) ? System.Convert.ToInt32(parse[i][17]) : 0;
			row.WindResist = !string.IsNullOrEmpty(parse[i][18]) ? System.Convert.ToInt32(parse[i][18]) : 0;
			row.ElectronicResist = !string.IsNullOrEmpty(parse[i][19]) ? System.Convert.ToInt32(parse[i][19]) : 0;
			row.DarknessResist = !string.IsNullOrEmpty(parse[i][20]) ? System.Convert.ToInt32(parse[i][20]) : 0;
			// Columns 21 to 26 hold three skill slots, each a type string followed by its int
			// value in the next column.
			row.SkillType1 = parse[i][21];
			row.SkillValue1 = !string.IsNullOrEmpty(parse[i][22]) ? System.Convert.ToInt32(parse[i][22]) : 0;
			row.SkillType2 = parse[i][23];
			row.SkillValue2 = !string.IsNullOrEmpty(parse[i][24]) ? System.Convert.ToInt32(parse[i][24]) : 0;
			row.SkillType3 = parse[i][25];
			row.SkillValue3 = !string.IsNullOrEmpty(parse[i][26]) ? System.Convert.ToInt32(parse[i][26]) : 0;
			// Columns 27 to 32 are copied as raw strings, with no conversion or checking.
			row.Prefab = parse[i][27];
			row.Texture = parse[i][28];
			row.Normal = parse[i][29];
			row.IconName = parse[i][30];
			row.Localize = parse[i][31];
			row.Rarity = parse[i][32];
			// Rows are appended in file order, which is the order that GetAt indexes and the Find_
			// methods search.
			rowList.Add(row);
		}
		isLoaded = true;
	}

	// 行数を取得
	public int	NumRows()
	{
		return rowList.Count;
	}

	// 行を取得
	public Row	GetAt(int i)
	{
		// Returns null when the index is at or past the end. For example, GetAt(5) on a five-row
		// table returns null, while GetAt(4) returns the last row.
		if(rowList.Count <= i)		return null;	// エラー
		return	rowList[i];
	}

	// 行をIndex検索
	public Row	Find_Index(int find)
	{
		// Load does not check Index for uniqueness. With duplicate Index values this returns the
		// earliest row, and FindAll_Index returns all of them.
		return rowList.Find((Row x) => x.Index == find);
	}

	// 行をIndex全部検索
	public List<Row>	FindAll_Index(int find)
	{
		// FindAll_ methods build a fresh list on each call, so changing that list leaves rowList
		// as it was. The Row objects inside it are shared, though, so editing a field changes the
		// stored row.
		return rowList.FindAll((Row x) => x.Index == find);
	}

	// 行をName検索
	public Row	Find_Name(string find)
	{
		// String searches use ordinal, case-sensitive == equality, so "Sword" does not match
		// "sword".
		return rowList.Find((Row x) => x.Name == find);
	}

	// 行をName全部検索
	public List<Row>	FindAll_Name(string find)
	{
		return rowList.FindAll((Row x) => x.Name == find);
	}

	// 行をCategory検索
	public Row	Find_Category(string find)
	{
		return rowList.Find((Row x) => x.Category == find);
	}

	// 行をCategory全部検索
	public List<Row>	FindAll_Category(string find)
	{
		return rowList.FindAll((Row x) => x.Category == find);
	}

	// 行をType検索
	public Row	Find_Type(string find)
	{
		return rowList.Find((Row x) => x.Type == find);
	}

	// 行をType全部検索
	public List<Row>	FindAll_Type(string find)
	{
		return rowList.FindAll((Row x) => x.Type == find);
	}

	// 行をGroup検索
	public Row	Find_Group(string find)
	{
		return rowList.Find((Row x) => x.Group == find);
	}

	// 行をGroup全部検索
	public List<Row>	FindAll_Group(string find)
	{
		return rowList.FindAll((Row x) => x.Group == find);
	}

	// 行をGrade検索
	public Row	Find_Grade(int find)
	{
		// Find_Grade(0) also matches rows whose Grade cell was blank, since Load stores blanks as
		// 0. The same holds for a search on any int column.
		return rowList.Find((Row x) => x.Grade == find);
	}

	// 行をGrade全部検索
	public List<Row>	FindAll_Grade(int find)
	{
		return rowList.FindAll((Row x) => x.Grade == find);
	}

	// 行をSellPrice検索
	public Row	Find_SellPrice(int find)
	{
		// Like the other int searches, this needs an exact value; there is no range or minimum
		// match.
		return rowList.Find((Row x) => x.SellPrice == find);
	}

	// 行をSellPrice全部検索
	public List<Row>	FindAll_SellPrice(int find)
	{
		return rowList.FindAll((Row x) => x.SellPrice == find);
	}

	// 行をElementType検索
	public Row	Find_ElementType(string find)
	{
		return rowList.Find((Row x) => x.ElementType == find);
	}

	// 行をElementType全部検索
	public List<Row>	FindAll_ElementType(string find)
	{
		return rowList.FindAll((Row x) => x.ElementType == find);
	}

	// 行をAbnormalType検索
	public Row	Find_AbnormalType(string find)
	{
		return rowList.Find((Row x) => x.AbnormalType == find);
	}

	// 行をAbnormalType全部検索
	public List<Row>	FindAll_AbnormalType(string find)
	{
		return rowList.FindAll((Row x) => x.AbnormalType == find);
	}

	// 行をGuardLevel検索
	public Row	Find_GuardLevel(int find)
	{
		return rowList.Find((Row x) => x.GuardLevel == find);
	}

	// 行をGuardLevel全部検索
	public List<Row>	FindAll_GuardLevel(int find)
	{
		return rowList.FindAll((Row x) => x.GuardLevel == find);
	}

	// 行をForce検索
	public Row	Find_Force(int find)
	{
		return rowList.Find((Row x) => x.Force == find);
	}

	// 行をForce全部検索
	public List<Row>	FindAll_Force(int find)
	{
		return rowList.FindAll((Row x) => x.Force == find);
	}

	// 行をAttackPower検索
	public Row	Find_AttackPower(int find)
	{
		return rowList.Find((Row x) => x.AttackPower == find);
	}

	// 行をAttackPower全部検索
	public List<Row>	FindAll_AttackPower(int find)
	{
		return rowList.FindAll((Row x) => x.AttackPower == find);
	}

	// 行をElementPower検索
	public Row	Find_ElementPower(int find)
	{
		return rowList.Find((Row x) => x.ElementPower == find);
	}

	// 行をElementPower全部検索
	public List<Row>	FindAll_ElementPower(int find)
	{
		return rowList.FindAll((Row x) => x.ElementPower == find);
	}

	// 行をAbnormalPower検索
	public Row	Find_AbnormalPower(int find)
	{
		return rowList.Find((Row x) => x.AbnormalPower == find);
	}

	// 行をAbnormalPower全部検索
	public List<Row>	FindAll_AbnormalPower(int find)
	{
		return rowList.FindAll((Row x) => x.AbnormalPower == find);
	}

	// 行をCriticalRate検索
	public Row	Find_CriticalRate(int find)
	{
		return rowList.Find((Row x) => x.CriticalRate == find);
	}

	// 行をCriticalRate全部検索
	public List<Row>	FindAll_CriticalRate(int find)
	{
		return rowList.FindAll((Row x) => x.CriticalRate == find);
	}

	// 行をStability検索
	public Row	Find_Stability(int find)
	{
		return rowList.Find((Row x) => x.Stability == find);
	}

	// 行をStability全部検索
	public List<Row>	FindAll_Stability(int find)
	{
		return rowList.FindAll((Row x) => x.Stability == find);
	}

	// 行をDefensePower検索
	public Row	Find_DefensePower(int find)
	{
		return rowList.Find((Row x) => x.DefensePower == find);
	}

	// 行をDefensePower全部検索
	public List<Row>	FindAll_DefensePower(int find)
	{
		return rowList.FindAll((Row x) => x.DefensePower == find);
	}

	// 行をFireResist検索
	public Row	Find_FireResist(int find)
	{
		return rowList.Find((Row x) => x.FireResist == find);
	}

	// 行をFireResist全部検索
	public List<Row>	FindAll_FireResist(int find)
	{
		return rowList.FindAll((Row x) => x.FireResist == find);
	}

	// 行をWindResist検索
	public Row	Find_WindResist(int find)
	{
		return rowList.Find((Row x) => x.WindResist == find);
	}

	// 行をWindResist全部検索
	public List<Row>	FindAll_WindResist(int find)
	{
		return rowList.FindAll((Row x) => x.WindResist == find);
	}

	// 行をElectronicResist検索
	public Row	Find_ElectronicResist(int find)
	{
		return rowList.Find((Row x) => x.ElectronicResist == find);
	}

	// 行をElectronicResist全部検索
	public List<Row>	FindAll_ElectronicResist(int find)
	{
		return rowList.FindAll((Row x) => x.ElectronicResist == find);
	}

	// 行をDarknessResist検索
	public Row	Find_DarknessResist(int find)
	{
		return rowList.Find((Row x) => x.DarknessResist == find);
	}

	// 行をDarknessResist全部検索
	public List<Row>	FindAll_DarknessResist(int find)
	{
		return rowList.FindAll((Row x) => x.DarknessResist == find);
	}

	// 行をSkillType1検索
	public Row	Find_SkillType1(string find)
	{
		// Each skill slot is searched on its own. Finding a skill type held in any of the three
		// slots takes separate calls for SkillType1, SkillType2 and SkillType3.
		return rowList.Find((Row x) => x.SkillType1 == find);
	}

	// 行をSkillType1全部検索
	public List<Row>	FindAll_SkillType1(string find)
	{
		return rowList.FindAll((Row x) => x.SkillType1 == find);
	}

	// 行をSkillValue1検索
	public Row	Find_SkillValue1(int find)
	{
		return rowList.Find((Row x) => x.SkillValue1 == find);
	}

	// 行をSkillValue1全部検索
	public List<Row>	FindAll_SkillValue1(int find)
	{
		return rowList.FindAll((Row x) => x.SkillValue1 == find);
	}

	// 行をSkillType2検索
	public Row	Find_SkillType2(string find)
	{
		return rowList.Find((Row x) => x.SkillType2 == find);
	}

	// 行をSkillType2全部検索
	public List<Row>	FindAll_SkillType2(string find)
	{
		return rowList.FindAll((Row x) => x.SkillType2 == find);
	}

	// 行をSkillValue2検索
	public Row	Find_SkillValue2(int find)
	{
		return rowList.Find((Row x) => x.SkillValue2 == find);
	}

	// 行をSkillValue2全部検索
	public List<Row>	FindAll_SkillValue2(int find)
	{
		return rowList.FindAll((Row x) => x.SkillValue2 == find);
	}

	// 行をSkillType3検索
	public Row	Find_SkillType3(string find)
	{
		return rowList.Find((Row x) => x.SkillType3 == find);
	}

	// 行をSkillType3全部検索
	public List<Row>	FindAll_SkillType3(string find)
	{
		return rowList.FindAll((Row x) => x.SkillType3 == find);
	}

	// 行をSkillValue3検索
	public Row	Find_SkillValue3(int find)
	{
		return rowList.Find((Row x) => x.SkillValue3 == find);
	}

	// 行をSkillValue3全部検索
	public List<Row>	FindAll_SkillValue3(int find)
	{
		return rowList.FindAll((Row x) => x.SkillValue3 == find);
	}

	// 行をPrefab検索
	public Row	Find_Prefab(string find)
	{
		return rowList.Find((Row x) => x.Prefab == find);
	}

	// 行をPrefab全部検索
	public List<Row>	FindAll_Prefab(string find)
	{
		return rowList.FindAll((Row x) => x.Prefab == find);
	}

	// 行をTexture検索
	public Row	Find_Texture(string find)
	{
		return rowList.Find((Row x) => x.Texture == find);
	}

	// 行をTexture全部検索
	public List<Row>	FindAll_Texture(string find)
	{
		return rowList.FindAll((Row x) => x.Texture == find);
	}

	// 行をNormal検索
	public Row	Find_Normal(string find)
	{
		return rowList.Find((Row x) => x.Normal == find);
	}

	// 行をNormal全部検索
	public List<Row>	FindAll_Normal(string find)
	{
		return rowList.FindAll((Row x) => x.Normal == find);
	}

	// 行をIconName検索
	public Row	Find_IconName(string find)
	{
		return rowList.Find((Row x) => x.IconName == find);
	}

	// 行をIconName全部検索
	public List<Row>	FindAll_IconName(string find)
	{
		return rowList.FindAll((Row x) => x.IconName == find);
	}

	// 行をLocalize検索
	public Row	Find_Localize(string find)
	{
		// Compares the Localize column as a plain string. This class does no lookup in any
		// localization table.
		return rowList.Find((Row x) => x.Localize == find);
	}

	// 行をLocalize全部検索
	public List<Row>	FindAll_Localize(string find)
	{
		return rowList.FindAll((Row x) => x.Localize == find);
	}

	// 行をRarity検索
	public Row	Find_Rarity(string find)
	{
		return rowList.Find((Row x) => x.Rarity == find);
	}

	// 行をRarity全部検索
	public List<Row>	FindAll_Rarity(string find)
	{
		return rowList.FindAll((Row x) => x.Rarity == find);
	}

	// CSVファイルの行格納用
	public class Row
	{
		/// <summary>
		/// Fields follow the same order as CSV columns 0 to 32 that Load reads. Adding a column
		/// means adding a field here and an assignment in Load at the next index, plus any search
		/// methods needed.
		/// </summary>
		public int Index;				// インデックス
		public string Name;				// 内部名
		public string Category;				// 特殊アイテムの分野分類
		public string Type;				// 特殊アイテムの戦闘分類
		public string Group;				// 属性分類
		public int Grade;				// ランク
		public int SellPrice;				// 売値
		public string ElementType;				// 属性
		public string AbnormalType;				// 状態異常
		public int GuardLevel;				// ガードレベル
		public int Force;				// 挙動
		public int AttackPower;				// 攻撃力
		public int ElementPower;				// 属性攻撃力
		public int AbnormalPower;				// 状態異常度
		public int CriticalRate;				// クリティカル率
		public int Stability;				// 安定
		public int DefensePower;				// 防御力
		public int FireResist;				// 炎抵抗
		public int WindResist;				// 風抵抗
		public int ElectronicResist;				// 電子抵抗
		public int DarknessResist;				// 闇抵抗
		public string SkillType1;				// スキルタイプ１
		public int SkillValue1;				// スキル値1
		public string SkillType2;				// スキルタイプ２
		public int SkillValue2;				// スキル値2
		public string SkillType3;				// スキルタイプ３
		public int SkillValue3;				// スキル値3
		public string Prefab;				// プレハブ
		public string Texture;				// テクスチャ
		public string Normal;				// ノーマルマップ
		public string IconName;				// 単体アイテムにつけるアイコン
		public string Localize;				// ローカライズテーブル項目
		public string Rarity;				// レアリティ
	}
}
