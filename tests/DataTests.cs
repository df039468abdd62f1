/*
 * Checks that the title and main menu load every design data table and the saved language, that a
 * localizer label swaps its key for text, and that each CSV table class loads and indexes its
 * rows. Each test starts from Host.Fresh through Fresh and builds the scene objects under an
 * inactive root, so their fields are set before they wake. It then runs UnityHost frames and reads
 * SystemDataMgr.Instance. The CSV tests find the table types by reflection and build CSV text from
 * each Row's fields, so they cover every table without naming one.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    public class DataTests
    {
        /// <summary>A fresh player whose saved language is the one given, as a previous launch left it.</summary>
        static void Fresh(GameLanguage language)
        {
            // Host.Fresh restarts the app, which clears the saved application data, so the
            // language has to be written after it or it would be lost.
            Host.Fresh();
            SaveDataMgr.WriteApplicationData("OptionLanguage", (int)language);
        }

        /// <summary>
        /// The new object sits under the parent, so while the parent's root is inactive the
        /// component added here does not wake; the caller can still set its fields.
        /// </summary>
        static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go.AddComponent<T>();
        }

        static HUDEventControlButton Button(Component parent, string name)
        {
            // The sprite and its collider are on the object before the button is added, so the
            // button finds them there.
            UISprite sprite = Child<UISprite>(parent, name);
            sprite.gameObject.AddComponent<BoxCollider>();
            return sprite.gameObject.AddComponent<HUDEventControlButton>();
        }

        /// <summary>What the Title scene holds for its loading: the HUD manager and the title state with the fields it reads.</summary>
        static HUDState_Title Title()
        {
            var root = new GameObject("HudTitle");
            // The root stays inactive until every field below is set; the call that activates it
            // wakes the manager and the title state together.
            root.SetActive(false);
            var mng = root.AddComponent<HudTitleMng>();
            mng.m_uiCamera = Child<Camera>(mng, "UICamera");
            mng.m_bindControls = Child<BindingControls>(mng, "BindControls");
            mng.m_fsmFadeInOut = Child<PlayMakerFSM>(mng, "FadeInOut");
            HUDState_Title title = Child<HUDState_Title>(mng, "Title");
            title.m_controlContinue = Button(title, "Continue");
            title.m_controlNew = Button(title, "New");
            title.m_gridMenu = Child<UIGrid>(title, "Menu");
            title.m_texLimitAge = Child<UITexture>(title, "LimitAge");
            title.m_labelVersion = Child<UILabel>(title, "Version");
            title.m_texTitle = Child<UITexture>(title, "TitleText");
            root.SetActive(true);
            return title;
        }

        /// <summary>What the MainMenu scene holds for its loading: the HUD manager with its currency labels.</summary>
        static HudMainMenuMng MainMenu()
        {
            var root = new GameObject("HudMainMenu");
            // Inactive for the same reason as the title root: the labels must be assigned before
            // the manager wakes.
            root.SetActive(false);
            var mng = root.AddComponent<HudMainMenuMng>();
            mng.m_uiCamera = Child<Camera>(mng, "UICamera");
            mng.m_labelGold = Child<UILabel>(mng, "Gold");
            mng.m_labelMemory = Child<UILabel>(mng, "Memory");
            root.SetActive(true);
            return mng;
        }

        /// <summary>
        /// The title runs once for each language, and the main menu runs once, with JP.
        /// </summary>
        [Theory]
        [InlineData(false, GameLanguage.EN)]
        [InlineData(false, GameLanguage.KR)]
        [InlineData(false, GameLanguage.JP)]
        [InlineData(false, GameLanguage.DE)]
        [InlineData(false, GameLanguage.ES)]
        [InlineData(false, GameLanguage.FR)]
        [InlineData(false, GameLanguage.IT)]
        [InlineData(false, GameLanguage.BR)]
        [InlineData(false, GameLanguage.RU)]
        [InlineData(false, GameLanguage.TH)]
        [InlineData(false, GameLanguage.VN)]
        [InlineData(false, GameLanguage.CS)]
        [InlineData(false, GameLanguage.CT)]
        [InlineData(true, GameLanguage.JP)]
        public void Title_and_main_menu_load_the_design_data_and_the_saved_language(bool mainMenu, GameLanguage language)
        {
            Fresh(language);
            Player.Instance.IsInitialize = false;
            // These saved amounts are what the main menu labels must show: "1234" gold and "56"
            // memory.
            SaveDataMgr.WriteUserData("keyUserCoin", 1234);
            SaveDataMgr.WriteUserData("UserMemoryshard", 56);
            // Only one of the two scenes is built; the other variable stays null and is read only
            // in the branch that built it.
            HUDState_Title title = mainMenu ? null : Title();
            HudMainMenuMng menu = mainMenu ? MainMenu() : null;

            // Ten frames let the scene finish its loading; anything thrown meanwhile is collected
            // in UnityHost.Exceptions, which must stay empty.
            UnityHost.RunFrames(10);

            Assert.Empty(UnityHost.Exceptions);
            if (mainMenu)
            {
                Assert.Equal("1234", menu.m_labelGold.text);
                Assert.Equal("56", menu.m_labelMemory.text);
            }
            else
            {
                // On a fresh save the New button is shown and Continue is dimmed to alpha 0.25.
                Assert.True(title.m_controlNew.gameObject.activeSelf);
                Assert.Equal(0.25f, title.m_controlContinue.widget.alpha);
            }
            SystemDataMgr data = SystemDataMgr.Instance;
            Assert.True(data.IsInitialized);
            // English text is plain, and every other language is expected with its code in
            // brackets, so DE gives "[DE] Iron Blade".
            Assert.Equal(language == GameLanguage.EN ? "Iron Blade" : "[" + language + "] Iron Blade", Util.LocalizedNameString(data.ItemMgr.Find(30000).Localize));
            Assert.Equal(ItemType.Blade, data.ItemMgr.Find(30000).Type);
            Assert.Equal(3, data.ItemMgr.FindByType(ItemType.Lance).Count);
            Assert.Equal(5, data.ItemMgr.FindByGroup("Set_Novice", ItemCategory.Armor).Count);
            Assert.Equal(5, data.QuestMgr.FindQuestLevelList(1, QuestType.Main).Count);
            Assert.Contains(125301, data.MarketMgr.FindDictionary(ShopType.InApp).Keys);
            Assert.Equal(ShopType.Equipment, data.MarketMgr.Find(120001).Type);
            Assert.Equal(100, data.PlayerSkillMgr.FindSkill(1).Ability.SkillValues[0]);
            Assert.Equal(525, data.PlayerMgr.Find(1).Max_HP);
            Assert.Equal("Stun", data.PlayerAffectMgr.Find("Stun").Name);
            Assert.Equal("Damage", data.MonsterAffectMgr.Find("Damage").Name);
            Assert.Contains(data.PlayerActionMgr.Find("Blade"), a => a.Name == "Attack1");
            Assert.Contains(data.MonsterActionMgr.Find("Ghoul"), a => a.Name == "Attack1");
            // The first combo listed for the blade is Attack1, Attack1, Attack2.
            Assert.Equal(new[] { Command.Attack1, Command.Attack1, Command.Attack2 }, data.ComboAttackMgr.Find(ItemType.Blade)[0].Combo);
            Assert.Equal(90001, data.BoxDropMgr.Find(1)[0].RewardIndex);
        }

        /// <summary>
        /// The cases cover each localize type, a markup prefix joined with a space ("Lv [DE]
        /// Level"), a tooltip key holding a line break, and an unknown key, which is left as it
        /// was.
        /// </summary>
        [Theory]
        [InlineData(LocalizeType.Name, "", "MON_10001", "[DE] Ghoul")]
        [InlineData(LocalizeType.Contents, "", "MON_10001", "A ghoul of the fallen.")]
        [InlineData(LocalizeType.Contents, "", "Tip_Ingame_044", "Battle tip 45: guard before a heavy attack lands.")]
        [InlineData(LocalizeType.ToolTip, "", "MON_\n10001", "Region 1")]
        [InlineData(LocalizeType.Name, "Lv", "Level", "Lv [DE] Level")]
        [InlineData(LocalizeType.Name, "", "NO_SUCH_KEY", "NO_SUCH_KEY")]
        public void A_localizer_label_shows_the_current_language_text_of_its_key(LocalizeType type, string markup, string key, string shown)
        {
            // The title load brings in the German language data that the label reads.
            Fresh(GameLanguage.DE);
            Title();
            UnityHost.RunFrames(10);

            var go = new GameObject("Label");
            // The label gets its key as text before the Localizer wakes and replaces it.
            go.SetActive(false);
            UILabel label = go.AddComponent<UILabel>();
            label.text = key;
            Localizer localizer = go.AddComponent<Localizer>();
            localizer.localize_type = type;
            localizer.markup = markup;
            go.SetActive(true);
            // One frame is enough for the Localizer to replace the text and remove itself, which
            // the null check below relies on.
            UnityHost.RunFrames(1);

            Assert.Equal(shown, label.text);
            Assert.Null(go.GetComponent<Localizer>());
            Assert.Empty(UnityHost.Exceptions);
        }

        /// <summary>Every CSV table class: its Row fields, in order, are the CSV columns.</summary>
        static Type[] Tables()
        {
            // Tables are matched by name alone: a "SystemData_" prefix and a "Table" suffix.
            return typeof(SystemDataMgr).Assembly.GetTypes().Where(t => t.Name.StartsWith("SystemData_") && t.Name.EndsWith("Table")).ToArray();
        }

        static object Call(object table, string method, params object[] args)
        {
            // The method is found by name only and is called with the given arguments.
            return table.GetType().GetMethod(method).Invoke(table, args);
        }

        [Fact]
        public void Each_csv_table_loads_its_columns_and_answers_its_finds()
        {
            Type[] tables = Tables();
            // The count catches a table class being added or renamed without this test being
            // checked.
            Assert.Equal(17, tables.Length);
            foreach (Type type in tables)
            {
                FieldInfo[] columns = type.GetNestedType("Row").GetFields();
                // A quoted cell holds a comma, a doubled quote and a line break; the second row's cells are all empty.
                string[] cells = columns.Select((c, i) => c.FieldType == typeof(string) ? (i == 0 ? "\"a, \"\"b\"\"\r\nc\"" : "s" + i) : (10 + i).ToString()).ToArray();
                // A Row of a string then an int gives the header "A,B", the first data row with
                // the quoted cell and "11", and an empty row of one comma.
                string csv = string.Join(",", columns.Select(c => c.Name)) + "\r\n" + string.Join(",", cells) + "\r\n" + new string(',', columns.Length - 1) + "\r\n";
                object table = Activator.CreateInstance(type);

                Call(table, "Load", csv);

                // The header line is not counted, and an index past the last row gives null.
                Assert.Equal(2, Call(table, "NumRows"));
                object row = Call(table, "GetAt", 0);
                Assert.Null(Call(table, "GetAt", 2));
                foreach (FieldInfo column in columns)
                {
                    object value = column.GetValue(row);
                    object empty = column.GetValue(Call(table, "GetAt", 1));
                    // An empty cell reads as "" for strings and as 0, converted to the field's
                    // type, for numbers.
                    Assert.Equal(column.FieldType == typeof(string) ? (object)"" : Convert.ChangeType(0, column.FieldType), empty);
                    // A quoted first column comes back unquoted with its comma, quote and line
                    // break; every other column's value prints as its cell, for example "11" for
                    // an int at index 1.
                    Assert.Equal(column == columns[0] && value is string ? "a, \"b\"\r\nc" : cells[Array.IndexOf(columns, column)], value.ToString());
                    // Find returns the very row object, and FindAll finds just one row because the
                    // empty row's "" or 0 never equals the first row's values.
                    Assert.Same(row, Call(table, "Find_" + column.Name, value));
                    Assert.Single((System.Collections.IList)Call(table, "FindAll_" + column.Name, value));
                }
            }
        }

        [Fact]
        public void A_header_only_csv_loads_an_empty_table()
        {
            foreach (Type type in Tables())
            {
                object table = Activator.CreateInstance(type);
                // Only the header and one newline are given, so the table must count as loaded yet
                // hold no rows.
                Call(table, "Load", string.Join(",", type.GetNestedType("Row").GetFields().Select(c => c.Name)) + "\n");

                Assert.True((bool)Call(table, "IsLoaded"));
                Assert.Equal(0, Call(table, "NumRows"));
                Assert.Null(Call(table, "GetAt", 0));
            }
        }

        [Theory]
        [InlineData("Item", "Index")]
        [InlineData("Market", "Index")]
        [InlineData("Player", "Level")]
        [InlineData("Localize", "Keyword")]
        public void A_duplicate_index_in_a_table_leaves_the_data_not_initialized(string table, string key)
        {
            Fresh(GameLanguage.EN);
            string data = Path.Combine(Application.persistentDataPath, "Data");
            string shipped = Application.streamingAssetsPath;
            // Every shipped JSON is copied into the data folder under its relative path, so only
            // the copy is edited.
            foreach (string file in Directory.GetFiles(shipped, "*.json", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(data, Path.GetRelativePath(shipped, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string path = Path.Combine(data, "defaultdata.telrenix", "SystemData_" + table + ".json");
            string json = File.ReadAllText(path);
            // Searching from index 1 finds the first object of the array; the second search finds
            // the comma before the next one. In "[{"Index":1},{"Index":2}]" the text between them
            // is the first object, so the insert gives "[{"Index":1},{"Index":1},{"Index":2}]".
            int first = json.IndexOf("{\"" + key + "\"", 1);
            int second = json.IndexOf(",{\"" + key + "\"", first);
            File.WriteAllText(path, json.Insert(second, "," + json.Substring(first, second - first)));
            try
            {
                // Loading reads from the edited copy, and the finally puts the shipped path back
                // even if loading throws, so later tests read the real data.
                Application.streamingAssetsPath = data;
                Title();
                UnityHost.RunFrames(10);
            }
            finally
            {
                Application.streamingAssetsPath = shipped;
            }

            // One duplicate key stops the whole initialization, and tables such as the quests are
            // left empty.
            Assert.False(SystemDataMgr.Instance.IsInitialized);
            Assert.Empty(SystemDataMgr.Instance.QuestMgr.GetAllQuest());
        }

        [Fact]
        public void A_missing_index_is_answered_with_null()
        {
            Fresh(GameLanguage.EN);
            Title();
            UnityHost.RunFrames(10);
            SystemDataMgr data = SystemDataMgr.Instance;

            // Each lookup of a key that is not in the data answers null rather than throwing.
            Assert.Null(data.ItemMgr.Find(1));
            Assert.Null(data.QuestMgr.Find(99999));
            Assert.Null(data.QuestMgr.FindQuestLevelList(1, QuestType.None));
            Assert.Null(data.MarketMgr.Find(1));
            Assert.Null(data.PlayerMgr.Find(999));
            Assert.Null(data.PlayerSkillMgr.FindSkill(999));
            Assert.Null(data.BoxDropMgr.Find(999));
            Assert.Null(data.PlayerAffectMgr.Find("NO_SUCH_AFFECT"));
            Assert.Null(data.LocalizeMgr.Find("NO_SUCH_KEY"));
            // The contents helper gives an empty string for an unknown key, while the localizer
            // label keeps the key itself.
            Assert.Equal("", Util.LocalizedContentsString("NO_SUCH_KEY"));
            Assert.Empty(UnityHost.Exceptions);
        }
    }
}
