/// <summary>
/// Builds an in-memory table from CSV text and answers lookups on it. Load clears the shared row
/// list, parses the text with C2TPro.CsvParser.Parse, skips the first record, turns each later
/// record into a Row, and only then sets the loaded flag. Every lookup method scans that same list.
/// Each Find_ method returns the first row whose column equals the argument, or null. Each FindAll_
/// method returns a new list of all matches, in CSV order. Until Load has run, the list is empty
/// and lookups find nothing.
/// </summary>
public class SystemData_PlayerAffectTable
{
    /// <summary>
    /// Becomes true only as the last step of Load, so a Load that throws partway leaves this flag
    /// as it was before the call.
    /// </summary>
    private bool isLoaded = false;
    /// <summary>
    /// Rows are kept in the order their records appear in the CSV. Load clears and refills this
    /// same object rather than replacing it, so a reference obtained earlier from GetRowList sees
    /// the new contents.
    /// </summary>
    private System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> rowList = new System.Collections.Generic.List<SystemData_PlayerAffectTable.Row>();
    /// <summary>
    /// One CSV record. The fields are filled from column indexes 0 through 22 in the order they are
    /// declared here, so a record needs at least 23 cells.
    /// </summary>
    public class Row
    {
        public string Name;
        public string Type;
        public string DestructionType;
        /// <summary>
        /// Each int field holds 0 when its cell is null or empty, so a blank cell and an explicit
        /// "0" cannot be told apart after loading.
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
        public string EffectName;
        public string EffectDummyName;

        public Row()
        {
        }
    }

    public bool IsLoaded()
    {
        return this.isLoaded;
    }
    /// <summary>
    /// Returns the table's own list, not a copy. Adding, removing or reordering through it changes
    /// what NumRows, GetAt and every finder see.
    /// </summary>
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> GetRowList()
    {
        return this.rowList;
    }
    /// <summary>
    /// Preconditions on the text: every record after the first has at least 23 cells, or indexing
    /// throws IndexOutOfRangeException. Each of the 18 numeric cells must be empty or a whole
    /// number in int range, or System.Convert.ToInt32 throws FormatException or OverflowException
    /// and Load stops with the flag unchanged.
    /// </summary>
    public void Load( string csv )
    {
        // Clearing first makes a second Load replace the rows instead of appending to them. If a
        // later step throws, the list is left empty or holding only the records converted before
        // the failure.
        this.rowList.Clear();
        string[][] array = C2TPro.CsvParser.Parse( csv );
        // Starting at 1 skips record 0, which is treated as the header. If the parsed result has
        // one record or none, no rows are added, but the flag is still set.
        for ( int i = 1; i < array.Length; i++ )
        {
            SystemData_PlayerAffectTable.Row row = new SystemData_PlayerAffectTable.Row();
            // The three text columns and the two at the end are stored exactly as parsed. They are
            // not trimmed or converted, and an empty cell stays whatever the parser returned for
            // it.
            row.Name = array[i][0];
            row.Type = array[i][1];
            row.DestructionType = array[i][2];
            // Example: a cell "" gives 0, "15" gives 15 and "-3" gives -3, while "1.5" throws
            // FormatException. The same empty-means-zero pattern repeats for every int column
            // through index 20.
            row.Fatal = ( string.IsNullOrEmpty( array[i][3] ) ? 0 : System.Convert.ToInt32( array[i][3] ) );
            row.AttackRate = ( string.IsNullOrEmpty( array[i][4] ) ? 0 : System.Convert.ToInt32( array[i][4] ) );
            row.ElementRate = ( string.IsNullOrEmpty( array[i][5] ) ? 0 : System.Convert.ToInt32( array[i][5] ) );
            row.AbnormalRate = ( string.IsNullOrEmpty( array[i][6] ) ? 0 : System.Convert.ToInt32( array[i][6] ) );
            row.DefenseRate = ( string.IsNullOrEmpty( array[i][7] ) ? 0 : System.Convert.ToInt32( array[i][7] ) );
            row.NormalAttackLevel = ( string.IsNullOrEmpty( array[i][8] ) ? 0 : System.Convert.ToInt32( array[i][8] ) );
            row.GuardAttackLevel = ( string.IsNullOrEmpty( array[i][9] ) ? 0 : System.Convert.ToInt32( array[i][9] ) );
            row.Force = ( string.IsNullOrEmpty( array[i][10] ) ? 0 : System.Convert.ToInt32( array[i][10] ) );
            row.Rage = ( string.IsNullOrEmpty( array[i][11] ) ? 0 : System.Convert.ToInt32( array[i][11] ) );
            row.HitAniStep = ( string.IsNullOrEmpty( array[i][12] ) ? 0 : System.Convert.ToInt32( array[i][12] ) );
            row.PoisonRate = ( string.IsNullOrEmpty( array[i][13] ) ? 0 : System.Convert.ToInt32( array[i][13] ) );
            row.WeakRate = ( string.IsNullOrEmpty( array[i][14] ) ? 0 : System.Convert.ToInt32( array[i][14] ) );
            row.ExplosionRate = ( string.IsNullOrEmpty( array[i][15] ) ? 0 : System.Convert.ToInt32( array[i][15] ) );
            row.Defensible = ( string.IsNullOrEmpty( array[i][16] ) ? 0 : System.Convert.ToInt32( array[i][16] ) );
            row.Parryable = ( string.IsNullOrEmpty( array[i][17] ) ? 0 : System.Convert.ToInt32( array[i][17] ) );
            row.HoldTime = ( string.IsNullOrEmpty( array[i][18] ) ? 0 : System.Convert.ToInt32( array[i][18] ) );
            row.NumDot = ( string.IsNullOrEmpty( array[i][19] ) ? 0 : System.Convert.ToInt32( array[i][19] ) );
            row.OptimalDistance = ( string.IsNullOrEmpty( array[i][20] ) ? 0 : System.Convert.ToInt32( array[i][20] ) );
            // Indexes 21 and 22 are the last cells read, which is why a record needs 23 cells. Any
            // extra cells after them are ignored.
            row.EffectName = array[i][21];
            row.EffectDummyName = array[i][22];
            this.rowList.Add( row );
        }
        // The flag is set here, after the loop, so it is only reached when every record converted
        // without throwing.
        this.isLoaded = true;
    }

    /// <summary>
    /// Counts only data rows, because the header record is never added. Example: a CSV with a
    /// header and 4 records gives 4.
    /// </summary>
    public int NumRows()
    {
        return this.rowList.Count;
    }
    /// <summary>
    /// Only the upper bound is checked. With 3 rows, GetAt(3) or GetAt(10) returns null, but a
    /// negative i reaches the list indexer and throws ArgumentOutOfRangeException, so callers must
    /// pass i &gt;= 0.
    /// </summary>
    public SystemData_PlayerAffectTable.Row GetAt( int i )
    {
        if ( this.rowList.Count <= i )
        {
            return null;
        }
        return this.rowList[ i ];
    }

    /// <summary>
    /// List.Find scans from the start and stops at the first match. With duplicate names the
    /// earliest CSV record wins, and a missing name gives null. String equality here is ordinal and
    /// case-sensitive.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_Name( string find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Name == find; } );
    }
    /// <summary>
    /// FindAll always returns a new list, which is empty when nothing matches. Changing that list
    /// does not change the table, but the Row objects in it are shared with the table.
    /// </summary>
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Name( string find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Name == find; } );
    }

    /// <summary>
    /// Same first-match rule as Find_Name, applied to the Type column.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_Type( string find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Type == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Type( string find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Type == find; } );
    }

    /// <summary>
    /// Same first-match rule, applied to the DestructionType column.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_DestructionType( string find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.DestructionType == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_DestructionType( string find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.DestructionType == find; } );
    }

    /// <summary>
    /// Because blank cells load as 0, Find_Fatal(0) can return a row whose Fatal cell was empty as
    /// well as one that held "0". The same holds for every int finder below.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_Fatal( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Fatal == find; } );
    }
    /// <summary>
    /// Example: with Fatal values 0, 1, 0 in CSV order, FindAll_Fatal(0) returns the first and
    /// third rows in that order.
    /// </summary>
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Fatal( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Fatal == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_AttackRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.AttackRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_AttackRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.AttackRate == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_ElementRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.ElementRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_ElementRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.ElementRate == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_AbnormalRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.AbnormalRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_AbnormalRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.AbnormalRate == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_DefenseRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.DefenseRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_DefenseRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.DefenseRate == find; } );
    }

    /// <summary>
    /// Int finders compare exact values only. There is no range or nearest-value search, so a
    /// caller needing a threshold must scan GetRowList itself.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_NormalAttackLevel( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.NormalAttackLevel == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_NormalAttackLevel( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.NormalAttackLevel == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_GuardAttackLevel( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.GuardAttackLevel == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_GuardAttackLevel( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.GuardAttackLevel == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_Force( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Force == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Force( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Force == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_Rage( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Rage == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Rage( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Rage == find; } );
    }

    /// <summary>
    /// Returns the earliest row whose HitAniStep equals the argument, or null when none does.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_HitAniStep( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.HitAniStep == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_HitAniStep( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.HitAniStep == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_PoisonRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.PoisonRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_PoisonRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.PoisonRate == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_WeakRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.WeakRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_WeakRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.WeakRate == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_ExplosionRate( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.ExplosionRate == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_ExplosionRate( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.ExplosionRate == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_Defensible( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Defensible == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Defensible( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Defensible == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_Parryable( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.Parryable == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_Parryable( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.Parryable == find; } );
    }

    /// <summary>
    /// HoldTime is matched as the whole number stored at load time, with no unit conversion.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_HoldTime( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.HoldTime == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_HoldTime( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.HoldTime == find; } );
    }

    public SystemData_PlayerAffectTable.Row Find_NumDot( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.NumDot == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_NumDot( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.NumDot == find; } );
    }

    /// <summary>
    /// OptimalDistance is matched by exact equality, so a distance of 5 does not match a row
    /// holding 4 or 6.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_OptimalDistance( int find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.OptimalDistance == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_OptimalDistance( int find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.OptimalDistance == find; } );
    }

    /// <summary>
    /// No trimming or case folding is done at load or at lookup, so a name with a trailing space in
    /// the CSV matches only an argument with the same space.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_EffectName( string find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.EffectName == find; } );
    }
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_EffectName( string find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.EffectName == find; } );
    }

    /// <summary>
    /// Every finder is a linear scan over all rows, so calling finders inside a loop costs a full
    /// pass per call.
    /// </summary>
    public SystemData_PlayerAffectTable.Row Find_EffectDummyName( string find )
    {
        return this.rowList.Find( ( SystemData_PlayerAffectTable.Row x ) => { return x.EffectDummyName == find; } );
    }
    /// <summary>
    /// Returns all rows sharing this EffectDummyName in CSV order, or an empty list when none
    /// match.
    /// </summary>
    public System.Collections.Generic.List<SystemData_PlayerAffectTable.Row> FindAll_EffectDummyName( string find )
    {
        return this.rowList.FindAll( ( SystemData_PlayerAffectTable.Row x ) => { return x.EffectDummyName == find; } );
    }
}
