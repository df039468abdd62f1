/*
 * Holds localized text entries, each made of keyword, name, contents and tooltip strings, in two
 * forms: a Unity-serializable array on SystemData_Localize, and a table filled from CSV text. The
 * table's Load clears its row list, turns each parsed line after the header into a Row, and then
 * marks itself loaded. Its lookups scan that list one column at a time and return the first match
 * or all matches.
 */
using UnityEngine;
using System.Collections.Generic;
using C2TPro;

namespace SA2
{
//--------------------------------------
// テーブルクラス
//--------------------------------------
	[System.Serializable]
	public class SystemData_Localize : SystemData_Base
	{
		//--------------------------------------
		// ローカライズ文章テーブル
		//--------------------------------------
		[SerializeField]
		public SDataLocalize[]		data;
		
	}

	/// <summary>
	/// Carries the same four strings as Row, but is marked serializable so that Unity can store
	/// arrays of it in the data field.
	/// </summary>
	[System.Serializable]
	public class SDataLocalize
	{
		[SerializeField]
		public string Keyword;				// キーワード
		[SerializeField]
		public string Name;				// 表示名
		[SerializeField]
		public string Contents;				// 文章
		[SerializeField]
		public string Tooltip;				// ツールチップ
	}

	
	
	public class SystemData_Localize_CSTable
	{
		/// <summary>
		/// Set only after a whole Load finishes. A Load that throws partway leaves this at its
		/// previous value while rowList is only partly refilled.
		/// </summary>
		bool isLoaded = false;
	
		// CSVファイルのパース用の行リスト
		List<Row> rowList = new List<Row>();
	
		// コンストラクタ
		public SystemData_Localize_CSTable()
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
			return rowList;
		}
	
		// CSVファイルのロード
		public void	Load(string csv)
		{
			// 行リストのクリア
			rowList.Clear();
			string[] [] parse = CsvParser.Parse(csv);
			// Starts at 1 to skip the header line. Each later line needs at least four fields, or
			// indexing throws IndexOutOfRangeException.
			for(int i=1; i<parse.Length; i++)
			{
				Row row = new Row();
				row.Keyword = parse[i][0];
				row.Name = parse[i][1];
				row.Contents = parse[i][2];
				row.Tooltip = parse[i][3];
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
			if(rowList.Count <= i)		return null;	// エラー
			return	rowList[i];
		}
	
		// 行をKeyword検索
		public Row	Find_Keyword(string find)
		{
			// Uses ordinal, case-sensitive string equality and returns the first row in file
			// order, or null when no row matches.
			return rowList.Find((Row x) => x.Keyword == find);
		}
	
		// 行をKeyword全部検索
		public List<Row>	FindAll_Keyword(string find)
		{
			return rowList.FindAll((Row x) => x.Keyword == find);
		}
	
		// 行をName検索
		public Row	Find_Name(string find)
		{
			return rowList.Find((Row x) => x.Name == find);
		}
	
		// 行をName全部検索
		public List<Row>	FindAll_Name(string find)
		{
			return rowList.FindAll((Row x) => x.Name == find);
		}
	
		// 行をContents検索
		public Row	Find_Contents(string find)
		{
			return rowList.Find((Row x) => x.Contents == find);
		}
	
		// 行をContents全部検索
		public List<Row>	FindAll_Contents(string find)
		{
			return rowList.FindAll((Row x) => x.Contents == find);
		}
	
		// 行をTooltip検索
		public Row	Find_Tooltip(string find)
		{
			return rowList.Find((Row x) => x.Tooltip == find);
		}
	
		// 行をTooltip全部検索
		public List<Row>	FindAll_Tooltip(string find)
		{
			return rowList.FindAll((Row x) => x.Tooltip == find);
		}
	
		// CSVファイルの行格納用
		public class Row
		{
			public string Keyword;				// キーワード
			public string Name;				// 表示名
			public string Contents;				// 文章
			public string Tooltip;				// ツールチップ
		}
	}
	
}
