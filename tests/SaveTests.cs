/*
 * Drives the save layer end to end. Each test starts from Boot's fresh data folder and works on
 * Player, InventoryMgr, ContentsMng or SaveDataMgr directly. Where persistence is the point, it
 * calls Restart to start again on the same folder and then reads the values back. Tests that
 * expect a value after a restart first make the Write* calls and then SaveData or SaveUserData.
 * Grant replays a quest's reward contents through ContentsMng.SetContent, which is the same path
 * the unlock checks read. PlaceSettings puts the settings screen into the scene so that its Awake
 * loads the options.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    /// <summary>Options, the profile, the inventory and unlocks, saved through SaveDataMgr.</summary>
    public class SaveTests
    {
        /// <summary>A fresh data folder and a fresh start, the design data loaded and GameCore.Init done, as after the title.</summary>
        static void Boot()
        {
            Host.Fresh();
            Host.LoadData();
            // Only the flag is set here; no GameCore object is placed in the scene.
            GameCore.IsInitialized = true;
        }

        /// <summary>The app ends and starts again on the same folder, and passes the title again.</summary>
        static void Restart()
        {
            Host.Restart();
            // The flag is set again after Host.Restart, so a restarted run looks past the title
            // the same way Boot's does.
            GameCore.IsInitialized = true;
        }

        /// <summary>
        /// Reinitializes the shared Player.Instance instead of making a new player. Every call in a
        /// test returns the same object, with its state rebuilt from the save slot as it stands at
        /// that moment.
        /// </summary>
        static Player NewPlayer()
        {
            Player.Instance.Initialize();
            return Player.Instance;
        }

        /// <summary>
        /// Builds one reward content row. The count defaults to 1, so Content("Slot", "Shard") adds
        /// one and a third argument adds that many.
        /// </summary>
        static RewardContentInfo Content(string type, string index, int count = 1)
        {
            return new RewardContentInfo { type = type, index = index, count = count };
        }

        /// <summary>
        /// Applies each content of a reward in order through the player's ContentsMng; a reward
        /// with no contents changes nothing.
        /// </summary>
        static void Grant(RewardInfo reward)
        {
            foreach (RewardContentInfo c in reward.contents)
            {
                Player.Instance.ManagerContents.SetContent(c);
            }
        }

        /// <summary>The settings screen as the main-menu scene holds it; its Awake loads the options.</summary>
        static void PlaceSettings()
        {
            // Only the tab and language grids are given to the screen. The tests then read
            // whatever options GameCore holds once it is placed.
            Host.Place<HUDState_MenuSetting>("MenuSetting", s =>
            {
                s.m_gridTabs = new GameObject("Tabs").AddComponent<UIGrid>();
                s.m_gridLanguage = new GameObject("Languages").AddComponent<UIGrid>();
            });
        }

        /// <summary>
        /// Creates a GameObject with the given name, parents it to parent and returns the component
        /// T added to it.
        /// </summary>
        static T Part<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// A clickable child: a UISprite under parent, with a BoxCollider so the UI camera can hit
        /// it, and the HUDEventControlButton added last.
        /// </summary>
        static HUDEventControlButton Button(GameObject parent, string name)
        {
            GameObject go = Part<UISprite>(parent, name).gameObject;
            go.AddComponent<BoxCollider>();
            return go.AddComponent<HUDEventControlButton>();
        }

        /// <summary>
        /// The first placement runs with no AppData file and writes one. After it, InvertCamera
        /// reads false even though it was set true, and AutoGuide reads true. The 0.25 volume and
        /// High level set before that placement are what the second placement loads back after the
        /// restart, overriding the 1 and Low set just before it.
        /// </summary>
        [Fact]
        public void Options_written_at_the_first_start_load_again_after_a_restart()
        {
            Boot();
            GameCore.OptionBGM = 0.25f;
            GameCore.Graphics_Level = GraphicsLevel.High;
            GameCore.InvertCamera = true;
            PlaceSettings();
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AppData")));
            Assert.False(GameCore.InvertCamera);
            Assert.True(GameCore.AutoGuide);

            Restart();
            GameCore.OptionBGM = 1f;
            GameCore.Graphics_Level = GraphicsLevel.Low;
            PlaceSettings();
            Assert.Equal(0.25f, GameCore.OptionBGM);
            Assert.Equal(GraphicsLevel.High, GameCore.Graphics_Level);
            Assert.True(GameCore.UseBloom);
            Assert.Empty(UnityHost.Exceptions);
            // GameCore's options are static and outlive the test, so volume and graphics level are
            // put back to 1 and Mid.
            GameCore.OptionBGM = 1f;
            GameCore.Graphics_Level = GraphicsLevel.Mid;
        }

        /// <summary>
        /// The first NewPlayer on an empty slot builds the starting profile: level 1, no coin, item
        /// 30000 as the weapon among six equipped items, 50 potions, seven passives and the Inven
        /// menu locked. After a restart all eight keys exist, so initialization itself wrote them.
        /// The second part changes each area, writes all of them and saves, then checks after
        /// another restart that every value comes back, including the level in the UserData
        /// summary.
        /// </summary>
        [Fact]
        public void Profile_starts_new_then_comes_back_as_saved_after_a_restart()
        {
            Boot();
            Player p = NewPlayer();
            Assert.Equal(1, p.Level);
            Assert.Equal(0, p.Coin);
            Assert.Equal(30000, p.InvenMgr.GetEquippedItem(ItemSlot.Weapons).item_index);
            Assert.Equal(6, p.InvenMgr.GetEquippedItems().Count);
            Assert.Equal(50, p.InvenMgr.GetPotionCount());
            Assert.Equal(7, p.DicPassive.Count);
            Assert.True(p.ManagerContents.IsLockedMenu(MenuType.Inven));

            Restart();
            // Each key is asserted on its own with the key as the message, so a failure names the
            // missing key.
            foreach (string key in new[] { "UserExp", "keyUserCoin", "UserMemoryshard", "UserInventory", "UserAbilities", "QuestsRecorder", "PlayRecorder", "PlayContents" })
            {
                Assert.True(SaveDataMgr.ExistUserData(key), key);
            }
            p = NewPlayer();
            Assert.Equal(30000, p.InvenMgr.GetEquippedItem(ItemSlot.Weapons).item_index);
            p.Level = 6;
            // Generate with 90001 goes into Coin and with 90002 into Memoryshard, as the 1200 and
            // 30 read back after the restart show.
            p.InvenMgr.Generate(90001, 1200);
            p.InvenMgr.Generate(90002, 30);
            long blade = p.InvenMgr.Generate(30002, 1);
            p.InvenMgr.Equip(blade);
            p.DicPassive[SkillType.AddMaxHP] = 2;
            var record = new Player.Recorder();
            record.SetRecord(SystemDataMgr.Instance.QuestMgr.Find(1), 100, 0);
            p.SetQuestRecorder(record);
            p.PlayRecorder.gold = 77;
            // Nothing else in this test unlocks the Inven menu, so its being open after the
            // restart comes from these quest 1 rewards.
            Grant(SystemDataMgr.Instance.QuestMgr.Find(1).RewardItems);
            // All seven areas are written and SaveData is then called once. This is the same
            // write-then-save order the save-slot test uses with WriteUserData and SaveUserData.
            p.WritePlayerData();
            p.WriteCurrency();
            p.WriteInventory();
            p.WritePassive();
            p.WriteQuestRecorder();
            p.WritePlayRecorder();
            p.WriteContents();
            p.SaveData();

            Restart();
            p = NewPlayer();
            Assert.Equal(6, p.Level);
            Assert.Equal(1200, p.Coin);
            Assert.Equal(30, p.Memoryshard);
            Assert.Equal(blade, p.InvenMgr.GetEquippedItem(ItemSlot.Weapons).inven_sn);
            Assert.Equal(2, p.DicPassive[SkillType.AddMaxHP]);
            Assert.True(p.QuestRecorder[1].succeeded);
            // SetRecord(quest 1, 100, 0) comes back from the slot as succeeded, with rank Three.
            Assert.Equal(QuestRank.Three, p.QuestRecorder[1].rank);
            Assert.Equal(77, p.PlayRecorder.gold);
            Assert.False(p.ManagerContents.IsLockedMenu(MenuType.Inven));
            // GetSaveFileInfo reads the level from the UserData blob, not from the live Player.
            Assert.Equal(6, SaveDataMgr.GetSaveFileInfo("UserData").Level);
            Assert.Empty(UnityHost.Exceptions);
        }

        /// <summary>
        /// Currency is paid out, not stored: Generate(90001, 250) returns the index itself, adds
        /// 250 coin and leaves no 90001 item. An equipment item asked for with count 3 is still one
        /// item with count 1. Equipping it moves the old weapon to Checked and gives the new
        /// weapon's element and abnormal type. Potion 85002 adds to the starting 50. The stackable
        /// 91001 merges counts, 4 plus 2 giving 6.
        /// </summary>
        [Fact]
        public void Inventory_pays_currency_equips_by_slot_counts_and_uses_potions()
        {
            Boot();
            Player p = NewPlayer();
            InventoryMgr inv = p.InvenMgr;
            Assert.Equal(90001, inv.Generate(90001, 250));
            Assert.Equal(250, p.Coin);
            Assert.Null(inv.FindItem(90001));

            long blade = inv.Generate(30002, 3);
            Assert.Equal(1, inv.FindItem(blade).item_count);
            InventoryData old = inv.GetEquippedItem(ItemSlot.Weapons);
            inv.Equip(blade);
            Assert.Equal(InvenState.Checked, old.item_state);
            Assert.Equal(ElementType.Wind, inv.GetEquippedWeaponElement());
            Assert.Equal(AbnormalType.Poison, inv.GetEquippedWeaponAbnormal());
            inv.UnEquip(ItemSlot.Weapons);
            Assert.Null(inv.GetEquippedItem(ItemSlot.Weapons));

            inv.Generate(85002, 5);
            Assert.Equal(55, inv.GetPotionCount());
            inv.UsePotion();
            Assert.Equal(54, inv.GetPotionCount());

            long soul = inv.Generate(91001, 4);
            inv.Generate(91001, 2);
            Assert.Equal(6, inv.FindItem(soul).item_count);
            // A count of 0 removes the entry, so both FindItem and the BossSoul type list lose it,
            // and the call returns true.
            Assert.True(inv.ChangeInvenCount(inv.FindItem(soul), 0));
            Assert.Null(inv.FindItem(soul));
            Assert.Null(inv.GetTypeItems(ItemType.BossSoul).Find(i => i.inven_sn == soul));
        }

        /// <summary>
        /// Rewards of quests 1 and 1001 open the Skill menu, quest 2, market row 122001 and the
        /// Shard slot. After the new-cycle sequence and a restart, PlayRounds is 2 and quest
        /// records are gone. The menu, quest and market unlocks are locked again, while the Shard
        /// slot stays, with a count that grew.
        /// </summary>
        [Fact]
        public void Quest_rewards_unlock_contents_and_the_next_cycle_clears_records_and_unlocks()
        {
            Boot();
            Player p = NewPlayer();
            Player.ContentsMng c = p.ManagerContents;
            Assert.True(c.IsLockedQuest(2));
            Grant(SystemDataMgr.Instance.QuestMgr.Find(1).RewardItems);
            Grant(SystemDataMgr.Instance.QuestMgr.Find(1001).RewardItems);
            Assert.False(c.IsLockedMenu(MenuType.Skill));
            Assert.False(c.IsLockedQuest(2));
            Assert.True(c.GetContentsDictionary(ContentType.Market).ContainsKey(122001));
            Assert.True(c.GetContentsDictionary(ContentType.Slot).ContainsKey("Shard"));
            var record = new Player.Recorder();
            record.SetRecord(SystemDataMgr.Instance.QuestMgr.Find(1), 500, 2);
            p.SetQuestRecorder(record);

            // The next cycle as the main menu's confirmation runs it.
            p.VisableRounds++;
            p.WritePlayerData();
            // Records are cleared before the contents reset, and both happen before the single
            // SaveData that commits the cycle.
            p.ClearQuestRecord();
            p.ClearNewGameContents();
            p.SaveData();

            Restart();
            p = NewPlayer();
            c = p.ManagerContents;
            Assert.Equal(2, p.PlayRounds);
            Assert.Empty(p.QuestRecorder);
            Assert.True(c.IsLockedMenu(MenuType.Skill));
            Assert.True(c.IsLockedQuest(2));
            Assert.Empty(c.GetContentsDictionary(ContentType.Market));
            Assert.True(c.GetContentsDictionary(ContentType.Slot).ContainsKey("Shard"));
            // DLC1_Buy is still locked after the cycle, unlike the DLC1 menu that New Game+ opens
            // in the DLC test.
            Assert.True(c.IsLockedMenu(MenuType.DLC1_Buy));
            var shard = (Player.ContentsMng.ContentInfo)c.GetContentsDictionary(ContentType.Slot)["Shard"];
            // The Shard count after the cycle is 1 plus the number of Proof levels of quest 2; for
            // example, with three such levels it reads 4.
            Assert.Equal(1 + SystemDataMgr.Instance.QuestMgr.FindQuestLevelList(2, QuestType.Proof).Count, shard.count);
            Assert.Empty(UnityHost.Exceptions);
        }

        /// <summary>
        /// ClearNewGameContents on a new profile opens the DLC1 menu and quest 3001, and these are
        /// saved. After a restart a server is set, and the in-app purchase check that NewPlayer
        /// makes is answered by AcceptInAppBuy. A refusal leaves both locked in the saved contents,
        /// and an acceptance leaves them open.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Dlc_unlocked_in_a_save_is_locked_again_when_the_server_refuses_its_check(bool accepted)
        {
            Boot();
            Player p = NewPlayer();
            // New Game+ opens all that the DLC's market row unlocks: its menu and its quest.
            p.ClearNewGameContents();
            Assert.False(p.ManagerContents.IsLockedMenu(MenuType.DLC1));
            Assert.False(p.ManagerContents.IsLockedQuest(3001));
            p.SaveData();

            Restart();
            PacketController.Instance.SetServer("http://127.0.0.1/");
            PacketController.AcceptInAppBuy = accepted;
            NewPlayer();
            Restart();
            // The PlayContents blob is read straight from the slot and deserialized without a
            // Player. The check is therefore on what NewPlayer wrote back, not on Player.Instance.
            SaveDataMgr.LoadUserArrayData("PlayContents", out byte[] saved);
            var contents = (Player.ContentsMng)Util.ByteArrayToObject(saved);
            Assert.Equal(!accepted, contents.IsLockedMenu(MenuType.DLC1));
            Assert.Equal(!accepted, contents.IsLockedQuest(3001));
        }

        /// <summary>
        /// On an empty slot every load returns false. GetUserData is null, and GetSaveFileInfo is
        /// null both for a missing key and for three bytes that are not a save. A later save of
        /// level 8 is what loads after a restart, while the blob kept from the first save still
        /// describes level 4. OverwriteUserData with that blob brings level 4 back, and
        /// ClearUserData empties the slot across a restart.
        /// </summary>
        [Fact]
        public void Save_slot_answers_false_for_missing_keys_and_gives_back_what_was_saved()
        {
            Boot();
            Assert.False(SaveDataMgr.LoadUserData("UserExp", out int level));
            Assert.False(SaveDataMgr.LoadUserArrayData("UserInventory", out byte[] blob));
            Assert.False(SaveDataMgr.ExistUserData("CurQuestIndex"));
            Assert.False(SaveDataMgr.LoadApplicationData("OptionBGM", out float bgm));
            Assert.Null(SaveDataMgr.GetUserData());
            Assert.Null(SaveDataMgr.GetSaveFileInfo("UserData"));
            Assert.Null(SaveDataMgr.GetSaveFileInfo(new byte[] { 1, 2, 3 }));

            SaveDataMgr.WriteUserData("UserExp", 4);
            SaveDataMgr.WriteUserData("UserPlayTime", 90f);
            SaveDataMgr.WriteUserData("UserInventory", new byte[] { 7 });
            SaveDataMgr.SaveUserData();
            // The blob taken after the first save keeps level 4 and play time 90, even after the
            // slot is saved again with level 8.
            byte[] first = SaveDataMgr.GetUserData();
            SaveDataMgr.WriteUserData("UserExp", 8);
            SaveDataMgr.SaveUserData();
            Restart();
            Assert.True(SaveDataMgr.LoadUserData("UserExp", out level));
            Assert.Equal(8, level);
            Assert.True(SaveDataMgr.LoadUserArrayData("UserInventory", out blob));
            Assert.Equal(new byte[] { 7 }, blob);

            SaveFileInfo info = SaveDataMgr.GetSaveFileInfo(first);
            Assert.Equal(4, info.Level);
            Assert.Equal(90f, info.PlayTime);
            // The save time is checked only to fall within the last minute, since it is taken from
            // the clock when SaveUserData runs.
            Assert.True(info.SavedTime > System.DateTime.Now.AddMinutes(-1));
            SaveDataMgr.OverwriteUserData(info.Data);
            Restart();
            Assert.True(SaveDataMgr.LoadUserData("UserExp", out level));
            Assert.Equal(4, level);

            SaveDataMgr.ClearUserData();
            Restart();
            Assert.False(SaveDataMgr.ExistUserData("UserExp"));
        }

        /// <summary>
        /// Each index is created once and found by its inventory serial. Its item_slot must be the
        /// expected slot and it must appear in that slot's parts list. Equip then makes it the
        /// equipped item for the slot, with state Equipped.
        /// </summary>
        [Theory]
        [InlineData(30302, ItemSlot.Weapons)]
        [InlineData(50010, ItemSlot.Upper)]
        [InlineData(60020, ItemSlot.Ring)]
        [InlineData(70000, ItemSlot.Shard)]
        [InlineData(86001, ItemSlot.Consumable)]
        public void Items_take_the_slot_of_their_type_and_equip_into_it(int index, ItemSlot slot)
        {
            Boot();
            InventoryMgr inv = NewPlayer().InvenMgr;
            InventoryData item = inv.FindItem(inv.Generate(index, 1));
            Assert.Equal(slot, item.item_slot);
            Assert.Contains(item, inv.GetPartsItems(slot));
            inv.Equip(item);
            Assert.Same(item, inv.GetEquippedItem(slot));
            Assert.Equal(InvenState.Equipped, item.item_state);
        }

        /// <summary>
        /// The unknown index 12345 makes Generate return 0. RemoveItem on the equipped weapon
        /// leaves it in place. Raising a Checked potion's count to 60 marks it New again.
        /// ChangeInvenCount on an InventoryData built outside the inventory returns false.
        /// </summary>
        [Fact]
        public void Inventory_refuses_unknown_items_keeps_equipped_ones_and_marks_raised_counts_new()
        {
            Boot();
            InventoryMgr inv = NewPlayer().InvenMgr;
            Assert.Equal(0, inv.Generate(12345, 1));
            InventoryData weapon = inv.GetEquippedItem(ItemSlot.Weapons);
            inv.RemoveItem(weapon.inven_sn);
            Assert.Same(weapon, inv.FindItem(weapon.inven_sn));
            InventoryData potion = inv.FindItem(85002);
            potion.item_state = InvenState.Checked;
            Assert.True(inv.ChangeInvenCount(potion, 60));
            Assert.Equal(InvenState.New, potion.item_state);
            Assert.False(inv.ChangeInvenCount(new InventoryData { inven_sn = 1, item_index = 85002 }, 3));
        }

        /// <summary>
        /// A new profile holds one menu entry per MenuType below MAX: Main and Setting are open,
        /// NewGamePlus is locked and quest 1 is open. Granting the same market row twice keeps a
        /// single entry, while Slot grants add their counts, 1 then 2 giving 3.
        /// </summary>
        [Fact]
        public void New_profile_opens_only_its_first_contents_and_grants_add_up()
        {
            Boot();
            Player.ContentsMng c = NewPlayer().ManagerContents;
            Assert.Equal((int)MenuType.MAX, c.GetContentsDictionary(ContentType.Menu).Count);
            Assert.False(c.IsLockedMenu(MenuType.Main));
            Assert.False(c.IsLockedMenu(MenuType.Setting));
            Assert.True(c.IsLockedMenu(MenuType.NewGamePlus));
            Assert.False(c.IsLockedQuest(1));

            c.SetContent(Content("Market", "121005"));
            c.SetContent(Content("Market", "121005"));
            Assert.Single(c.GetContentsDictionary(ContentType.Market));
            c.SetContent(Content("Quest", "1002"));
            Assert.False(c.IsLockedQuest(1002));
            c.SetContent(Content("Slot", "Shard"));
            c.SetContent(Content("Slot", "Shard", 2));
            Assert.Equal(3, ((Player.ContentsMng.ContentInfo)c.GetContentsDictionary(ContentType.Slot)["Shard"]).count);
        }
    }
}
