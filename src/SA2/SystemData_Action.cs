/*
 * Defines the serialized action records and a table of actions read from CSV text.
 * SystemData_Action holds an array of SDataAction entries. Each entry loads its effect prefab from
 * the ActionEffect resource folder in Init, registers it with Pools, returns it through
 * GetEffectPrefab and releases it in Clear, so Init must run before GetEffectPrefab returns
 * anything. SystemData_ActionTable turns CSV text into Row objects by column position in Load, and
 * each of its Find/FindAll pairs searches that list by one column.
 */
using UnityEngine;

namespace SA2
{
    /// <summary>
    /// Unity-serializable container; beyond SystemData_Base it adds only the data array, with one
    /// SDataAction per action.
    /// </summary>
    [System.Serializable]
    public class SystemData_Action : SystemData_Base
    {
        [SerializeField]
        public SDataAction[] data;
    }

    /// <summary>
    /// One action's settings plus an effect prefab loaded on demand; serialization fills the public
    /// fields, while effectPrefab is set only by Init and reset only by Clear.
    /// </summary>
    [System.Serializable]
    public class SDataAction
    {
        [SerializeField]
        public string Key;
        [SerializeField]
        public string Name;
        [SerializeField]
        public string ProjectileName;
        public Target Target;
        [SerializeField]
        public ActionType Type;
        [SerializeField]
        public int Angle;
        [SerializeField]
        public float Distance;
        [SerializeField]
        public float Speed;
        [SerializeField]
        public float HoldTime;
        [SerializeField]
        public int NumDot;
        [SerializeField]
        public bool Aim;
        [SerializeField]
        public int Through;
        [SerializeField]
        public string NextAction;
        [SerializeField]
        public string EffectName;
        [SerializeField]
        public string AffectName;

        /// <summary>
        /// Null until Init loads successfully and again after Clear; Init and Clear both test this
        /// to decide whether to load or unload.
        /// </summary>
        private GameObject effectPrefab;

        /// <summary>
        /// Loads and pools the effect only when an effect name is set and nothing is cached yet, so
        /// repeated calls after a successful load do nothing. If loading returns null, the error is
        /// logged and the field stays null, so a later call tries again.
        /// </summary>
        public void Init()
        {
            if (EffectName != string.Empty && effectPrefab == null)
            {
                string str = Util.AppendString(new object[]
                {
                    "ActionEffect/" + EffectName
                });
                effectPrefab = ResourcesMgr.LoadGameObject(str);
                if (effectPrefab != null)
                {
                    Pools.AddToPool(effectPrefab);
                }
                else
                {
                    Debug.LogError("effectPrefab is null");
                }
            }
        }

        /// <summary>
        /// Unloads through the ActionEffect path rebuilt from EffectName, so the name must not
        /// change between Init and Clear. Nulling the field afterwards lets a later Init load the
        /// prefab again.
        /// </summary>
        public void Clear()
        {
            if (effectPrefab != null)
            {
                string str = Util.AppendString(new object[]
                {
                    "ActionEffect/" + EffectName
                });
                ResourcesMgr.UnloadObject(str);
            }
            effectPrefab = null;
        }

        public GameObject GetEffectPrefab()
        {
            return effectPrefab;
        }
    }

    /// <summary>
    /// In-memory table built from CSV text, one Row per data line; every lookup scans rowList
    /// linearly in file order.
    /// </summary>
    public class SystemData_ActionTable
    {
        /// <summary>
        /// Raw cell values for one CSV line. Target and Type stay text, and Distance, Speed,
        /// HoldTime and Aim are whole numbers here, unlike the float, bool and typed fields of
        /// SDataAction.
        /// </summary>
        public class Row
        {
            public string Key;
            public string Name;
            public string ProjectileName;
            public string Target;
            public string Type;
            public int Angle;
            public int Distance;
            public int Speed;
            public int HoldTime;
            public int NumDot;
            public int Aim;
            public int Through;
            public string NextAction;
            public string EffectName;
            public string AffectName;
        }

        /// <summary>
        /// Becomes true only after a Load finishes every row; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool isLoaded;
        private System.Collections.Generic.List<Row> rowList = new System.Collections.Generic.List<Row>();

        public bool IsLoaded()
        {
            return isLoaded;
        }

        /// <summary>
        /// Hands out the live list, so the caller's changes alter the table and are wiped by the
        /// next Load.
        /// </summary>
        public System.Collections.Generic.List<Row> GetRowList()
        {
            return rowList;
        }

        /// <summary>
        /// Replaces the whole table, because rows are cleared first and a second Load does not
        /// append. If a row fails to convert, the exception leaves the rows parsed so far in the
        /// list and isLoaded unchanged.
        /// </summary>
        public void Load(string csv)
        {
            rowList.Clear();

            string[][] map = C2TPro.CsvParser.Parse(csv);
            // Starts at 1 to skip the header line at index 0. Each later line needs at least 15
            // cells, or indexing columns 0 to 14 throws.
            for (int i = 1; i < map.Length; ++i)
            {
                Row row = new Row();

                row.Key = map[i][0];
                row.Name = map[i][1];
                row.ProjectileName = map[i][2];
                row.Target = map[i][3];
                row.Type = map[i][4];
                // Numeric cells default to 0 when empty; otherwise Convert.ToInt32 needs a plain
                // integer, so "12" gives 12, "" gives 0 and "1.5" throws FormatException.
                row.Angle = (!string.IsNullOrEmpty(map[i][5])) ? System.Convert.ToInt32(map[i][5]) : 0;
                row.Distance = (!string.IsNullOrEmpty(map[i][6])) ? System.Convert.ToInt32(map[i][6]) : 0;
                row.Speed = (!string.IsNullOrEmpty(map[i][7])) ? System.Convert.ToInt32(map[i][7]) : 0;
                row.HoldTime = (!string.IsNullOrEmpty(map[i][8])) ? System.Convert.ToInt32(map[i][8]) : 0;
                row.NumDot = (!string.IsNullOrEmpty(map[i][9])) ? System.Convert.ToInt32(map[i][9]) : 0;
                row.Aim = (!string.IsNullOrEmpty(map[i][10])) ? System.Convert.ToInt32(map[i][10]) : 0;
                row.Through = (!string.IsNullOrEmpty(map[i][11])) ? System.Convert.ToInt32(map[i][11]) : 0;
                row.NextAction = map[i][12];
                row.EffectName = map[i][13];
                row.AffectName = map[i][14];

                rowList.Add(row);
            }

            isLoaded = true;
        }

        public int NumRows()
        {
            return rowList.Count;
        }

        /// <summary>
        /// Returns null for an index at or past the end, such as 5 on a 5-row table; a negative
        /// index is not checked and makes the list indexer throw.
        /// </summary>
        public Row GetAt(int i)
        {
            if (rowList.Count <= i)
            {
                return null;
            }

            return rowList[i];
        }

        /// <summary>
        /// Each Find_ method returns the first row in file order whose column equals the value, or
        /// null when none does; string columns compare with ==, which is ordinal and
        /// case-sensitive.
        /// </summary>
        public SystemData_ActionTable.Row Find_Key(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Key == find);
        }
        /// <summary>
        /// Each FindAll_ method returns a new list of every matching row, which is empty rather
        /// than null when nothing matches, so rows with duplicate values are all collected.
        /// </summary>
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Key(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Key == find);
        }
        public SystemData_ActionTable.Row Find_Name(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Name == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Name(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Name == find);
        }
        public SystemData_ActionTable.Row Find_ProjectileName(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.ProjectileName == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_ProjectileName(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.ProjectileName == find);
        }
        public SystemData_ActionTable.Row Find_Target(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Target == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Target(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Target == find);
        }
        public SystemData_ActionTable.Row Find_Type(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Type == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Type(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Type == find);
        }
        /// <summary>
        /// Integer lookups compare parsed values, so searching for 0 also matches rows whose cell
        /// was blank.
        /// </summary>
        public SystemData_ActionTable.Row Find_Angle(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Angle == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Angle(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Angle == find);
        }
        public SystemData_ActionTable.Row Find_Distance(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Distance == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Distance(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Distance == find);
        }
        public SystemData_ActionTable.Row Find_Speed(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Speed == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Speed(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Speed == find);
        }
        public SystemData_ActionTable.Row Find_HoldTime(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.HoldTime == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_HoldTime(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.HoldTime == find);
        }
        public SystemData_ActionTable.Row Find_NumDot(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.NumDot == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_NumDot(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.NumDot == find);
        }
        public SystemData_ActionTable.Row Find_Aim(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Aim == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Aim(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Aim == find);
        }
        public SystemData_ActionTable.Row Find_Through(int find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.Through == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_Through(int find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.Through == find);
        }
        public SystemData_ActionTable.Row Find_NextAction(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.NextAction == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_NextAction(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.NextAction == find);
        }
        public SystemData_ActionTable.Row Find_EffectName(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.EffectName == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_EffectName(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.EffectName == find);
        }
        public SystemData_ActionTable.Row Find_AffectName(string find)
        {
            return rowList.Find((SystemData_ActionTable.Row x) => x.AffectName == find);
        }
        public System.Collections.Generic.List<SystemData_ActionTable.Row> FindAll_AffectName(string find)
        {
            return rowList.FindAll((SystemData_ActionTable.Row x) => x.AffectName == find);
        }
    }
}
