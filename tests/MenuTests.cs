/*
 * Plays the camp menu as a player would. Each case builds the scene through MenuScene.Arrive,
 * advances time, clicks NGUI buttons or taps keys, then checks the current HUD state, label texts
 * and, through MenuScene.Reload, what the save holds. Menu adds the wardrobe art and closes the
 * arrival DLC offer, so those cases start on the main menu. Cases about the arrival popups use
 * Arrive with the Camp states directly instead. OpenFromList reaches a screen by the main menu's
 * list button, and NoFaults requires that the host logged no exceptions.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    /// <summary>The camp's menu screens and popups, driven by clicks and keys as the player would.</summary>
    public class MenuTests
    {
        /// <summary>
        /// The main menu, its list and the popups that arrival shows. Build fills a state's
        /// HUDState fields only from the states listed here, taking the first of the same type, so
        /// a state left out leaves those fields null.
        /// </summary>
        static readonly Type[] Camp = { typeof(HUDState_MainMenu), typeof(HUDState_MainMenuListFade), typeof(HUDState_PopupContinue),
            typeof(HUDState_PopupConfirm), typeof(HUDState_PopupConfirmReward), typeof(HUDState_PopupContinueDlcSale) };

        /// <summary>
        /// Camp plus every menu screen and the popups they open, for cases that walk into screens.
        /// </summary>
        static readonly Type[] Screens = Camp.Concat(new[] { typeof(HUDState_MainMenuQuestFade), typeof(HUDState_MenuQuestMain), typeof(HUDState_MenuQuestSub),
            typeof(HUDState_MenuInven), typeof(HUDState_MenuAnvil), typeof(HUDState_MenuSkill), typeof(HUDState_MenuShard), typeof(HUDState_MenuShopMarket),
            typeof(HUDState_MenuShopInApp), typeof(HUDState_MenuSetting), typeof(HUDState_MenuAcheivement), typeof(HUDState_PopupContinueSell),
            typeof(HUDState_PopupContinueInApp), typeof(HUDState_PopupCloudChoose) }).ToArray();

        /// <summary>The camp with every screen, past the arrival offers (the DLC sale closed).</summary>
        static HudMainMenuMng Menu(Action saved = null)
        {
            // Arrive has already run five frames. The wardrobe art is registered before time runs
            // on, so dressing the camp character can find its prefabs.
            HudMainMenuMng mng = MenuScene.Arrive(saved, Screens);
            MenuScene.Wardrobe();
            // 1.2 s lets the arrival offers come up. Clicking the DLC sale's cancel leaves the
            // main menu current, which the check after it requires.
            UnityHost.RunSeconds(1.2f);
            MenuScene.Click(mng.State<HUDState_PopupContinueDlcSale>().m_btCancel);
            Assert.Same(mng.State<HUDState_MainMenu>(), mng.GetCurState());
            return mng;
        }

        static void NoFaults()
        {
            Assert.Empty(UnityHost.Exceptions);
        }

        [Fact]
        public void MainMenu_pays_the_last_runs_rewards_then_offers_the_DLC()
        {
            HudMainMenuMng mng = MenuScene.Arrive(Camp);
            Player p = Player.Instance;
            int coins = p.Coin;
            // Set after arrival but before time runs, so the reward popup sees one dropped item
            // and 150 gold from the last run.
            p.PlayRecorder.AddDropData(86001, new DropData { index = 86001, count = 3 });
            p.PlayRecorder.gold = 150;

            UnityHost.RunSeconds(1.2f);
            var reward = mng.State<HUDState_PopupConfirmReward>();
            Assert.Same(reward, mng.GetCurState());
            // Two entries are shown, one for the dropped item and one for the gold.
            Assert.Equal(2, reward.m_gridReward.transform.childCount);

            MenuScene.Click(reward.m_btConfirm);
            // Confirming pays out at once: the gold label shows the old balance plus 150.
            Assert.Equal((coins + 150).ToString(), mng.m_labelGold.text);
            UnityHost.RunSeconds(0.5f);
            Assert.Same(mng.State<HUDState_PopupContinueDlcSale>(), mng.GetCurState());
            NoFaults();

            // Reload reads the save back, showing that the pay-out, the three stones and the
            // emptied drop record were all written.
            Player saved = MenuScene.Reload();
            Assert.Equal(coins + 150, saved.Coin);
            Assert.Equal(3, saved.InvenMgr.FindItem(86001).item_count);
            Assert.Empty(saved.PlayRecorder.dicDrops);
        }

        [Theory]
        [InlineData("m_btSkillImbue", "MenuSkill")]
        [InlineData("m_btInven", "MenuInven")]
        [InlineData("m_btAnvil", "MenuAnvil")]
        [InlineData("m_btMarket", "MenuShopMarket")]
        [InlineData("m_btShop", "MenuShopInApp")]
        [InlineData("m_btSetting", "MenuSetting")]
        public void MainMenu_list_opens_each_screen_and_Back_returns(string button, string screen)
        {
            HudMainMenuMng mng = Menu();
            MenuScene.Click(mng.State<HUDState_MainMenu>().m_btMenu);
            var list = mng.State<HUDState_MainMenuListFade>();
            Assert.Same(list, mng.GetCurState());

            // The cases name fields as strings, so each button is fetched by reflection from the
            // list state.
            MenuScene.Click((Component)typeof(HUDState_MainMenuListFade).GetField(button).GetValue(list));
            HUDState open = mng.GetCurState();
            Assert.Equal(screen, open.StateName);
            // m_btBack is declared on each screen's own type, so it is looked up on the open
            // state's runtime type.
            MenuScene.Click((Component)open.GetType().GetField("m_btBack").GetValue(open));
            Assert.Same(list, mng.GetCurState());
            MenuScene.Click(list.m_btBack);
            Assert.Same(mng.State<HUDState_MainMenu>(), mng.GetCurState());
            NoFaults();
        }
    
        [Fact]
        public void Achievements_screen_shows_the_confirm_hint_for_a_pad_only_and_hides_when_left()
        {
            HudMainMenuMng mng = Menu();
            var screen = mng.State<HUDState_MenuAcheivement>();
            // No button enters this screen yet (the quest board's handler is empty): it is entered by name.
            mng.SetState("MenuAcheivement");
            // Entered while only keyboard and mouse have been used, the screen sends
            // Event_ConfirmOff to the pad-control FSM.
            Assert.Equal("Event_ConfirmOff", mng.m_fsmPadControl.Fsm.LastEvent);
            // Creating a pad and pressing its D-pad up makes the next frame count as pad input,
            // and the FSM switches the hint on.
            var pad = new InControl.InputDevice("Pad");
            pad.SetControl(InControl.InputControlType.DPadUp, 1f);
            UnityHost.Frame();
            Assert.Equal("Event_ConfirmOn", mng.m_fsmPadControl.Fsm.LastEvent);
            mng.SetState("MainMenu");
            // Leaving by SetState deactivates the screen's widget object.
            Assert.False(screen.m_widget.gameObject.activeSelf);
            NoFaults();
        }

        [Fact]
        public void MainMenu_New_Game_plus_after_its_confirmation_and_exit_after_its_own()
        {
            HudMainMenuMng mng = Menu();
            var main = mng.State<HUDState_MainMenu>();
            var popup = mng.State<HUDState_PopupContinue>();
            int rounds = Player.Instance.VisableRounds;

            // Escape asks first; cancel stays in the menu, confirm quits.
            Input.SetKey(KeyCode.Escape, true);
            // This is a full tap: the key goes down, then up, over two frames, and the exit popup
            // opens.
            UnityHost.Frame();
            Input.SetKey(KeyCode.Escape, false);
            UnityHost.Frame();
            Assert.Same(popup, mng.GetCurState());
            Assert.Equal(Util.LocalizedNameString("EXITGAME"), popup.m_labelTitle.text);
            // Cancel returns to the main menu without quitting.
            MenuScene.Click(popup.m_btCancel);
            Assert.Same(main, mng.GetCurState());
            Assert.False(Application.HasQuit);

            MenuScene.Click(main.m_btNewSection);
            Assert.Equal(Util.LocalizedContentsString("Next_Cycle_Confirmation"), popup.m_labelDescription.text);
            MenuScene.Click(popup.m_btConfirm);
            // The main menu stays current right after the confirm; the scene change comes after
            // the timed wait that follows.
            Assert.Same(main, mng.GetCurState());
            UnityHost.RunSeconds(1.2f);
            // After 1.2 s, SceneMgr is in the cleanup scene with Camp_UI_01 queued as the async
            // scene. The save shows one more round.
            Assert.Equal("cleanup", SceneMgr.CurrentScene);
            Assert.Equal("Camp_UI_01", SceneMgr.GetAsyncScene());
            Assert.Equal(rounds + 1, MenuScene.Reload().VisableRounds);
            NoFaults();

            // Menu starts over from Host.Fresh, a new camp. Here Escape is pressed and one frame
            // run without releasing it, which is enough for the exit popup to take the confirm
            // that quits.
            mng = Menu();
            Input.SetKey(KeyCode.Escape, true);
            UnityHost.Frame();
            MenuScene.Click(mng.State<HUDState_PopupContinue>().m_btConfirm);
            Assert.True(Application.HasQuit);
        }
    
        [Fact]
        public void QuestBoard_lists_the_cycles_quests_by_tab_and_Start_loads_the_chosen_one()
        {
            HudMainMenuMng mng = Menu();
            // Recorded after arrival: quest 1 cleared. The board reads this when it opens.
            Player.Instance.SetQuestRecorder(new Player.Recorder { questIndx = 1, succeeded = true });
            var fade = mng.State<HUDState_MainMenuQuestFade>();
            var main = mng.State<HUDState_MenuQuestMain>();
            var sub = mng.State<HUDState_MenuQuestSub>();
            // The tab buttons are one set in the scene, shared by the board's states.
            foreach (string tab in new[] { "m_btMainQuest", "m_btSubQuest1", "m_btSubQuest2", "m_btMulti", "m_btBack" })
            {
                var f = typeof(HUDState_MainMenuQuestFade).GetField(tab);
                f.SetValue(main, f.GetValue(fade));
                f.SetValue(sub, f.GetValue(fade));
            }

            MenuScene.Click(mng.State<HUDState_MainMenu>().m_btQuest);
            Assert.Same(main, mng.GetCurState());
            // The main tab lists five quests.
            Assert.Equal(5, main.m_gridQuest.transform.childCount);
            // The first quest: open, cleared before, its three rewards shown.
            MenuScene.Click(main.m_gridQuest.transform.GetChild(0));
            UICom_QuestBox first = main.m_gridQuest.transform.GetChild(0).GetComponent<UICom_QuestBox>();
            Assert.Equal(Util.LocalizedNameString("QUEST_1"), first.m_labelName.text);
            Assert.False(first.m_spriteLock.gameObject.activeSelf);
            Assert.True(main.m_widgetSuccess.gameObject.activeSelf);
            Assert.Equal(3, main.m_gridReward.transform.childCount);
            // The second is locked until the first unlocks it: Start takes no click.
            MenuScene.Click(main.m_gridQuest.transform.GetChild(1));
            Assert.True(main.m_gridQuest.transform.GetChild(1).GetComponent<UICom_QuestBox>().m_spriteLock.gameObject.activeSelf);
            Assert.False(main.m_widgetSuccess.gameObject.activeSelf);
            Assert.False(UICamera.Click(main.m_btStart.gameObject));

            MenuScene.Click(fade.m_btSubQuest1);
            Assert.Same(sub, mng.GetCurState());
            Assert.Equal(5, sub.m_gridQuest.transform.childCount);
            MenuScene.Click(fade.m_btSubQuest2);
            // The second sub tab lists four quests, against five on the first.
            Assert.Equal(4, sub.m_gridQuest.transform.childCount);
            MenuScene.Click(fade.m_btMulti);
            Assert.Equal(Util.LocalizedNameString("COMINGSOON"), mng.State<HUDState_PopupConfirm>().m_labelTitle.text);
            MenuScene.Click(mng.State<HUDState_PopupConfirm>().m_btConfirm);
            // Confirming the "coming soon" popup returns to the sub quest state, not to the main
            // menu.
            Assert.Same(sub, mng.GetCurState());

            MenuScene.Click(fade.m_btMainQuest);
            MenuScene.Click(main.m_gridQuest.transform.GetChild(0));
            // Start on the unlocked first quest: after 1.2 s, StageLoading is the current scene
            // with Stage_Main_01 queued. The save holds CurQuestIndex 1.
            MenuScene.Click(main.m_btStart);
            UnityHost.RunSeconds(1.2f);
            Assert.Equal("StageLoading", SceneMgr.CurrentScene);
            Assert.Equal("Stage_Main_01", SceneMgr.GetAsyncScene());
            MenuScene.Reload();
            Assert.True(SaveDataMgr.LoadUserData("CurQuestIndex", out int saved));
            Assert.Equal(1, saved);
            NoFaults();
        }
    
        [Fact]
        public void Inventory_compares_equips_and_sells_through_the_sell_popup()
        {
            HudMainMenuMng mng = Menu();
            Player p = Player.Instance;
            // The steel blade's inventory serial is kept, so the equipped weapon can be matched
            // after Reload.
            long steel = p.InvenMgr.Generate(30001, 1);
            p.InvenMgr.Generate(86001, 5);
            int coins = p.Coin;
            var inven = mng.State<HUDState_MenuInven>();
            var sell = mng.State<HUDState_PopupContinueSell>();
            MenuScene.Click(mng.State<HUDState_MainMenu>().m_btMenu);
            MenuScene.Click(mng.State<HUDState_MainMenuListFade>().m_btInven);

            // The weapon tab: the equipped iron blade and the steel one.
            Assert.Equal(2, inven.m_gridInven.transform.childCount);
            // Two weapons are listed, and the one not marked equipped is the new steel blade.
            UICom_ItemBox box = inven.m_gridInven.GetComponentsInChildren<UICom_ItemBox>().Single(b => !b.m_spriteEquipped.gameObject.activeSelf);
            MenuScene.Click(box);
            Assert.Equal(Util.LocalizedNameString("ITEM_30001"), inven.m_labelName.text);
            // Against the equipped iron blade (40, 5% critical), the steel one (65, 6%) at grade 2 (4% more) is better.
            Assert.Equal(Util.ColorMarkup(Util.yellowColor, "68"), inven.m_infoAttk.m_labelValue.text);
            Assert.Equal(Util.ColorMarkup(Util.yellowColor, "6.24%"), inven.m_infoCritical.m_labelValue.text);
            MenuScene.Click(inven.m_btEquip);
            Assert.True(box.m_spriteEquipped.gameObject.activeSelf);
            // The camp character is dressed again, the steel blade in hand.
            Assert.NotNull(GameObject.Find(SystemDataMgr.Instance.ItemMgr.Find(30001).Prefab + "(Clone)"));
            Assert.Equal(steel, MenuScene.Reload().InvenMgr.GetEquippedItem(ItemSlot.Weapons).inven_sn);

            // Left wraps to the last tab, the consumables: sell two of the five upgrade stones.
            MenuScene.Click(inven.m_btLeft);
            Func<UICom_ItemBox> stones = () => inven.m_gridInven.GetComponentsInChildren<UICom_ItemBox>().SingleOrDefault(b => b.m_spriteIcon.spriteName == "Icon_Upgrade_1");
            MenuScene.Click(stones());
            MenuScene.Click(inven.m_btSell);
            Assert.Same(sell, mng.GetCurState());
            // The sell count starts at 1. One step up makes 2, priced at 40, so each stone sells
            // for 20.
            Assert.Equal("1", sell.m_labelCount.text);
            MenuScene.Click(sell.m_btCountUp);
            Assert.Equal("40", sell.m_labelPrice.text);
            MenuScene.Click(sell.m_btConfirm);
            Assert.Same(inven, mng.GetCurState());
            Assert.Equal("3", stones().m_labelCount.text);
            // The gold label moves by the 40 earned, and 3 of the 5 stones remain.
            Assert.Equal((coins + 40).ToString(), mng.m_labelGold.text);
            // Selling more than the stack sells the stack: the box goes.
            MenuScene.Click(inven.m_btSell);
            for (int i = 0; i < 4; ++i)
            {
                MenuScene.Click(sell.m_btCountUp);
            }
            // Four steps up from 1 would reach 5, but the count stops at the 3 held. Selling them
            // adds 3 × 20 = 60, so the saved total is coins + 40 + 60 = coins + 100, and the item
            // is gone from the inventory.
            Assert.Equal("3", sell.m_labelCount.text);
            MenuScene.Click(sell.m_btConfirm);
            Assert.Null(stones());
            Player saved = MenuScene.Reload();
            Assert.Equal(coins + 100, saved.Coin);
            Assert.Null(saved.InvenMgr.FindItem(86001));
            NoFaults();
        }
    
        /// <summary>
        /// Clicks the main menu's list button, then the chosen list entry, and returns whatever
        /// state is current. Callers cast the result, so if the entry opens a different screen, the
        /// cast throws.
        /// </summary>
        static HUDState OpenFromList(HudMainMenuMng mng, Func<HUDState_MainMenuListFade, HUDEventControlButton> button)
        {
            MenuScene.Click(mng.State<HUDState_MainMenu>().m_btMenu);
            MenuScene.Click(button(mng.State<HUDState_MainMenuListFade>()));
            return mng.GetCurState();
        }

        [Fact]
        public void Anvil_shows_the_next_grades_recipe_and_upgrade_spends_it()
        {
            HudMainMenuMng mng = Menu();
            // Five stones and 300 coins are just enough for one upgrade, but not for the next.
            Player.Instance.InvenMgr.Generate(86001, 5);
            Player.Instance.Coin = 300;
            var anvil = (HUDState_MenuAnvil)OpenFromList(mng, l => l.m_btAnvil);

            // The equipped blade at grade 0: four grade-1 stones and 200 coins make grade 1.
            Assert.Equal("0", anvil.m_labelCurrLev.text);
            Assert.Equal("1", anvil.m_labelNextLev.text);
            Assert.Equal(Util.LocalizedNameString("ITEM_86001"), anvil.m_labelRecipeName.text);
            // The recipe text shows needed(held): 4(5) means four stones needed with five held.
            Assert.Contains("4(5)", anvil.m_labelRecipeCount.text);
            Assert.Contains("200", anvil.m_labelRecipePrice.text);
            // An upgrade takes the anvil's confirm and then the popup's confirm. It leaves grade
            // 1, one stone, and 300 − 200 = 100 coins.
            MenuScene.Click(anvil.m_btConfirm);
            MenuScene.Click(mng.State<HUDState_PopupContinue>().m_btConfirm);
            Assert.Same(anvil, mng.GetCurState());
            Assert.Equal("1", anvil.m_labelCurrLev.text);
            Assert.Equal("100", mng.m_labelGold.text);
            // Grade 2 needs seven stones and 350 coins: the anvil takes no click.
            Assert.Contains("7(1)", anvil.m_labelRecipeCount.text);
            // With 7 stones needed and 1 held, plus 350 coins against 100, the confirm button
            // takes no click.
            Assert.False(UICamera.Click(anvil.m_btConfirm.gameObject));

            Player saved = MenuScene.Reload();
            Assert.Equal(1, saved.InvenMgr.GetEquippedItem(ItemSlot.Weapons).item_grade);
            Assert.Equal(1, saved.InvenMgr.FindItem(86001).item_count);
            Assert.Equal(100, saved.Coin);
            NoFaults();
        }
    
        [Fact]
        public void Skills_plan_levels_for_shards_confirm_and_reset_for_gold()
        {
            HudMainMenuMng mng = Menu();
            Player.Instance.Memoryshard = 100;
            Player.Instance.Coin = 500;
            var skill = (HUDState_MenuSkill)OpenFromList(mng, l => l.m_btSkillImbue);
            // The first stat box is max HP.
            UICom_StatBox hp = skill.m_gridStat.transform.GetChild(0).GetComponent<UICom_StatBox>();

            // Two levels of max HP: level 1 to 3 costs 20 + 40 shards.
            MenuScene.Click(hp.m_btUp);
            MenuScene.Click(hp.m_btUp);
            Assert.Equal("2", hp.m_labelNext.text);
            Assert.Equal("3", skill.m_labelNextLev.text);
            // Each level costs 20 × the level it starts from: 20 × 1 + 20 × 2 = 60 of the 100
            // shards held. Confirming leaves 40.
            Assert.Contains("60(100)", skill.m_labelPrice.text);
            MenuScene.Click(skill.m_btConfirm);
            Assert.Equal("3", skill.m_labelCurrLev.text);
            Assert.Equal("40", mng.m_labelMemory.text);
            // Three more would cost 240: more than is held, so no confirm.
            for (int i = 0; i < 3; ++i)
            {
                // The next three levels cost 20 × 3 + 20 × 4 + 20 × 5 = 240 against the 40 held.
                // They are planned but never confirmed, so the save keeps level 3 with two
                // AddMaxHP levels.
                MenuScene.Click(hp.m_btUp);
            }
            Assert.False(UICamera.Click(skill.m_btConfirm.gameObject));
            Player saved = MenuScene.Reload();
            Assert.Equal(3, saved.Level);
            Assert.Equal(2, saved.DicPassive[SkillType.AddMaxHP]);

            // Reset at level 3 costs 300 gold: with 299 nothing changes.
            Player.Instance.Coin = 299;
            MenuScene.Click(skill.m_btReset);
            // A reset goes through the continue popup. With one coin short of the 300, confirming
            // leaves the level and the save unchanged.
            MenuScene.Click(mng.State<HUDState_PopupContinue>().m_btConfirm);
            Assert.Equal("3", skill.m_labelCurrLev.text);
            Assert.Equal(3, MenuScene.Reload().Level);

            // With 500: 200 gold left and the 60 shards spent back; the screen starts over from level 1.
            Player.Instance.Coin = 500;
            MenuScene.Click(skill.m_btReset);
            MenuScene.Click(mng.State<HUDState_PopupContinue>().m_btConfirm);
            // A successful reset charges 300 (500 − 300 = 200) and refunds all 60 shards spent (40
            // + 60 = 100). The skills return to level 1, so the next single level costs 20 again.
            Assert.Equal("200", mng.m_labelGold.text);
            Assert.Equal("100", mng.m_labelMemory.text);
            Assert.Equal("1", skill.m_labelCurrLev.text);
            Assert.Equal("0", hp.m_labelCurrent.text);
            MenuScene.Click(hp.m_btUp);
            Assert.Equal("2", skill.m_labelNextLev.text);
            Assert.Contains("20(100)", skill.m_labelPrice.text);
            saved = MenuScene.Reload();
            Assert.Equal(1, saved.Level);
            Assert.Equal(0, saved.DicPassive[SkillType.AddMaxHP]);
            NoFaults();
        }

        [Fact]
        public void One_level_of_each_skill_box_raises_its_stats_preview()
        {
            HudMainMenuMng mng = Menu();
            // The wind blade with poison (element and abnormal power) and a helmet with resists.
            Player.Instance.InvenMgr.Equip(Player.Instance.InvenMgr.Generate(30002, 1));
            Player.Instance.InvenMgr.Equip(Player.Instance.InvenMgr.Generate(50100, 1));
            var skill = (HUDState_MenuSkill)OpenFromList(mng, l => l.m_btSkillImbue);
            foreach (UICom_StatBox box in skill.m_gridStat.GetComponentsInChildren<UICom_StatBox>())
            {
                // One planned level on every stat box. Nothing is confirmed, so the rows show
                // current values against the previewed next ones.
                MenuScene.Click(box.m_btUp);
            }
            var rows = new[] { skill.m_infoHp, skill.m_infoAttk, skill.m_infoDef, skill.m_infoEPWind, skill.m_infoAPPoison, skill.m_infoERFire, skill.m_infoAIStun };
            // HP, attack, defence, wind power, poison power, fire resist and stun immunity each rise.
            Assert.Equal(new[] { "577", "102", "3436", "44", "17", "208", "0" }, rows.Select(r => r.m_labelCurrent.text));
            Assert.Equal(new[] { "582", "105", "3470", "45", "18", "210", "1" }.Select(v => Util.ColorMarkup(Util.yellowColor, v)), rows.Select(r => r.m_labelNext.text));
            NoFaults();
        }
    
        [Fact]
        public void Shards_imbue_into_an_open_slot_and_sell()
        {
            HudMainMenuMng mng = Menu();
            Player p = Player.Instance;
            // One slot reward opens the first shard slot; the second stays locked.
            p.ManagerContents.SetContent(new RewardContentInfo { type = "Slot", index = "Shard", count = 1 });
            p.InvenMgr.Generate(70000, 1);
            p.InvenMgr.Generate(70011, 1);
            int coins = p.Coin;
            var skill = (HUDState_MenuSkill)OpenFromList(mng, l => l.m_btSkillImbue);
            MenuScene.Click(skill.m_btLeft);
            var shard = mng.State<HUDState_MenuShard>();
            Assert.Same(shard, mng.GetCurState());

            // The first slot is open, the second locked; the first shard is selected.
            Assert.Equal(2, shard.m_gridInven.transform.childCount);
            Assert.True(shard.m_listSlot[1].IsLock());
            UICom_ItemBox first = shard.m_gridInven.transform.GetChild(0).GetComponent<UICom_ItemBox>();
            string icon = first.m_spriteIcon.spriteName;
            // m_btNext is pressed before m_btImbue; after imbuing, the first shard is marked
            // equipped and its icon fills slot 0.
            MenuScene.Click(shard.m_btNext);
            MenuScene.Click(shard.m_btImbue);
            Assert.True(first.m_spriteEquipped.gameObject.activeSelf);
            Assert.Equal(icon, shard.m_listSlot[0].m_spriteIcon.spriteName);
            Assert.NotNull(MenuScene.Reload().InvenMgr.GetEquippedItem(ItemSlot.SlotShard1));

            // On the stats tab the imbued attack shard II (+6 %) has lifted attack from 40, and the
            // HP shard I previewed in its place raises HP by 3 %.
            Assert.Equal(Util.ColorMarkup(Color.white, "42"), shard.m_infoAttk.m_labelValue.text);
            // Selecting the second shard previews it in the slot instead, and the HP row turns
            // yellow.
            MenuScene.Click(shard.m_gridInven.transform.GetChild(1));
            Assert.Equal(Util.ColorMarkup(Util.yellowColor, "540"), shard.m_infoHp.m_labelValue.text);

            // The other one, selected, is sold.
            MenuScene.Click(shard.m_btSell);
            MenuScene.Click(mng.State<HUDState_PopupContinueSell>().m_btConfirm);
            Assert.Same(shard, mng.GetCurState());
            Assert.Equal(1, shard.m_gridInven.transform.childCount);
            InventoryData kept = MenuScene.Reload().InvenMgr.GetTypeItems(ItemType.Shard).Single();
            // Written as 150 minus the kept shard's price, so the check holds whichever shard
            // remains. It requires the two shards' sell prices to total 150.
            Assert.Equal(coins + 150 - SystemDataMgr.Instance.ItemMgr.Find(kept.item_index).SellPrice, Player.Instance.Coin);
            NoFaults();
        }
    
        static UICom_ItemBox Offer(HUDState_MenuShop shop, int index)
        {
            // Finds an offer by its icon name. It returns null when the offer is not listed and
            // throws if it is listed twice.
            return shop.m_gridInven.GetComponentsInChildren<UICom_ItemBox>().SingleOrDefault(b => b.m_spriteIcon.spriteName == "Icon_Market_" + index);
        }

        [Fact]
        public void Market_lists_unlocked_offers_by_tab_and_buy_grants_and_charges()
        {
            HudMainMenuMng mng = Menu();
            Player p = Player.Instance;
            foreach (string offer in new[] { "120001", "120011", "122003" })
            {
                // Only offers unlocked as Market content are listed. This unlocks the blade, the
                // armour set and the forge stone.
                p.ManagerContents.SetContent(new RewardContentInfo { type = "Market", index = offer });
            }
            // 2100 coins covers the 1500 set plus the 30 stone: 2100 − 1500 = 600, then 600 − 30 =
            // 570.
            p.Coin = 2100;
            var market = (HUDState_MenuShopMarket)OpenFromList(mng, l => l.m_btMarket);

            // Equipment: the blade and the one-off armour set.
            Assert.Equal(2, market.m_gridInven.transform.childCount);
            MenuScene.Click(Offer(market, 120011));
            Assert.Equal(Util.LocalizedNameString("MARKET_120011"), market.m_labelName.text);
            Assert.Contains("1500", market.m_labelPrice.text);
            MenuScene.Click(market.m_btBuy);
            MenuScene.Click(mng.State<HUDState_PopupContinue>().m_btConfirm);
            Assert.Equal("600", mng.m_labelGold.text);
            // The armour set is a one-off: once bought it leaves the list, while the blade stays.
            Assert.Null(Offer(market, 120011));
            Assert.NotNull(Offer(market, 120001));

            // Consumables, two tabs on: a forge stone for 30.
            MenuScene.Click(market.m_btRight);
            MenuScene.Click(market.m_btRight);
            MenuScene.Click(Offer(market, 122003));
            MenuScene.Click(market.m_btBuy);
            MenuScene.Click(mng.State<HUDState_PopupContinue>().m_btConfirm);
            Assert.Equal("570", mng.m_labelGold.text);

            Player saved = MenuScene.Reload();
            Assert.Equal(570, saved.Coin);
            Assert.Equal(1, saved.InvenMgr.FindItem(86001).item_count);
            // The set grants the helmet 50100, and the stone adds one 86001 to the inventory.
            Assert.Single(saved.InvenMgr.GetTypeItems(ItemType.Head), i => i.item_index == 50100);
            NoFaults();
        }
    
        [Fact]
        public void InApp_shop_and_DLC_sale_buy_through_billing_which_answers_unpaid()
        {
            // Arrive is used rather than Menu, so the DLC sale popup is still open after the wait
            // and its purchase path can be exercised.
            HudMainMenuMng mng = MenuScene.Arrive(Screens);
            UnityHost.RunSeconds(1.2f);
            var dlc = mng.State<HUDState_PopupContinueDlcSale>();
            var fail = mng.State<HUDState_PopupConfirm>();
            Assert.Same(dlc, mng.GetCurState());
            Assert.Equal("$0.99", dlc.m_labelPrice.text);
            Assert.Equal(Util.LocalizedNameString("MARKET_125301"), dlc.m_labelTitle.text);
            MenuScene.Click(dlc.m_btConfirm);
            // Billing answers unpaid: a "Purchase Failed" confirm popup replaces the sale, and
            // DLC1 stays locked.
            Assert.Same(fail, mng.GetCurState());
            Assert.Equal("Purchase Failed", fail.m_labelTitle.text);
            MenuScene.Click(fail.m_btConfirm);
            Assert.True(Player.Instance.ManagerContents.IsLockedMenu(MenuType.DLC1));

            int coins = Player.Instance.Coin;
            var shop = (HUDState_MenuShopInApp)OpenFromList(mng, l => l.m_btShop);
            // The store's offers but the DLC, the first shown with its store price.
            Assert.Equal(3, shop.m_gridInven.transform.childCount);
            Assert.Null(Offer(shop, 125301));
            Assert.Equal("$0.99", shop.m_labelPrice.text);
            MenuScene.Click(Offer(shop, 125001));
            MenuScene.Click(shop.m_btBuy);
            var popup = mng.State<HUDState_PopupContinueInApp>();
            Assert.Same(popup, mng.GetCurState());
            // Purchases pass through the in-app continue popup, then billing. The failure returns
            // to the shop with the saved coins untouched.
            MenuScene.Click(popup.m_btConfirm);
            Assert.Same(fail, mng.GetCurState());
            MenuScene.Click(fail.m_btConfirm);
            Assert.Same(shop, mng.GetCurState());
            Assert.Equal(coins, MenuScene.Reload().Coin);
            NoFaults();
        }
    
        static bool On(HUDEventControlButton button)
        {
            // A settings button counts as selected when its UIToggle is on.
            return button.GetComponent<UIToggle>().value;
        }

        [Fact]
        public void Settings_show_the_saved_options_apply_them_with_confirmation_and_restart()
        {
            // The callback runs after Host.Fresh but before the game core starts, so these options
            // are already saved when the settings screen reads them.
            HudMainMenuMng mng = Menu(() =>
            {
                SaveDataMgr.WriteApplicationData("GraphicsLevel", (int)GraphicsLevel.Low);
                SaveDataMgr.WriteApplicationData("OptionInvertCamera", true);
            });
            Player.Instance.Memoryshard = 7;
            var set = (HUDState_MenuSetting)OpenFromList(mng, l => l.m_btSetting);
            Assert.True(On(set.m_btQualityLow));
            Assert.True(On(set.m_btInvertAxisOn));
            Assert.True(On(set.m_listLanguages[(int)GameLanguage.EN]));
            // The record: no deaths, the first cycle, the shards level 1 cost and those held.
            MenuScene.Click(set.m_listTabs[(int)HUDState_MenuSetting.SettingTab.Record]);
            Assert.Equal("0", set.m_recordDeaths.text);
            Assert.Equal(Player.Instance.VisableRounds.ToString(), set.m_recordDay.text);
            // The record tab's 27 is the 20-shard cost of the first skill level plus the 7 shards
            // held.
            Assert.Equal("27", set.m_recordTotalMemorys.text);
            Assert.False(string.IsNullOrEmpty(set.m_recordPlayTime.text));

            // The service button shows the store's achievements; restore finds nothing bought.
            Assert.Equal("GooglePlus", set.m_btService.GetComponent<UISprite>().spriteName);
            MenuScene.Click(set.m_btService);
            Assert.True(GooglePlayManager.Instance.AchievementsUIShown);
            MenuScene.Click(set.m_btRestore);
            // Restore runs the fade FSM through to Event_End, then shows a confirm popup. With
            // nothing bought, the DLC stays locked.
            Assert.Equal("Event_End", mng.m_fsmFadeInOut.Fsm.LastEvent);
            MenuScene.Click(mng.State<HUDState_PopupConfirm>().m_btConfirm);
            Assert.Same(set, mng.GetCurState());
            Assert.True(Player.Instance.ManagerContents.IsLockedMenu(MenuType.DLC1));

            MenuScene.Click(set.m_btQualityHigh);
            MenuScene.Click(set.m_btFrameMax);
            MenuScene.Click(set.m_btInvertAxisOff);
            MenuScene.Click(set.m_listLanguages[(int)GameLanguage.KR]);
            // The new choices are applied only through the APPLYNOW popup's confirm. After 1.2 s
            // the title scene is active and the application data holds High quality, invert off
            // and Korean, with a 60 frame rate target.
            MenuScene.Click(set.m_btConfirm);
            var popup = mng.State<HUDState_PopupContinue>();
            Assert.Equal(Util.LocalizedNameString("APPLYNOW"), popup.m_labelTitle.text);
            MenuScene.Click(popup.m_btConfirm);
            UnityHost.RunSeconds(1.2f);
            Assert.Equal("Title", UnityHost.ActiveSceneName);
            Assert.True(SaveDataMgr.LoadApplicationData("GraphicsLevel", out int level));
            Assert.Equal(GraphicsLevel.High, (GraphicsLevel)level);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.True(SaveDataMgr.LoadApplicationData("OptionInvertCamera", out bool invert));
            Assert.False(invert);
            Assert.True(SaveDataMgr.LoadApplicationData("OptionLanguage", out int language));
            Assert.Equal(GameLanguage.KR, (GameLanguage)language);
            NoFaults();
        }
    
        [Theory]
        [InlineData(400, 0, 1)]
        [InlineData(200, 2, 2)]
        [InlineData(200, 0, 3)]
        public void Reward_popup_pays_a_trials_tiers_by_time_and_potions(int seconds, int potions, int tiers)
        {
            HudMainMenuMng mng = MenuScene.Arrive(Camp);
            Player p = Player.Instance;
            int coins = p.Coin;
            // A finished trial for quest 2001: time in seconds and potions used decide how many
            // reward tiers are paid.
            p.PlayRecorder.SetRecord(SystemDataMgr.Instance.QuestMgr.Find(2001), seconds, potions);
            UnityHost.RunSeconds(1.2f);
            var reward = mng.State<HUDState_PopupConfirmReward>();
            // From the cases: 400 s with no potions earns one tier, 200 s with two potions earns
            // two, and 200 s with none earns three. The faster time opens the second tier, and the
            // third needs that time and no potions together.
            Assert.Equal(tiers, reward.m_gridReward.transform.childCount);
            MenuScene.Click(reward.m_btConfirm);

            Player saved = MenuScene.Reload();
            // Every tier count pays 500 coins. Tier two adds item 86002, tier three adds blade
            // 30002, and the rewarded count equals the tiers paid.
            Assert.Equal(coins + 500, saved.Coin);
            Assert.Equal(tiers >= 2, saved.InvenMgr.FindItem(86002) != null);
            Assert.Equal(tiers == 3, saved.InvenMgr.GetTypeItems(ItemType.Blade).Any(i => i.item_index == 30002));
            Assert.Equal(tiers, saved.GetCountRewarded(2001));
            NoFaults();
        }
    
        [Theory]
        [InlineData("DLC1", false)]
        [InlineData("Skill,Trial,Inven", true)]
        public void MainMenu_offers_the_DLC_only_while_it_is_not_owned(string unlocked, bool offered)
        {
            HudMainMenuMng mng = MenuScene.Arrive(Camp);
            foreach (string menu in unlocked.Split(','))
            {
                // Each name unlocks a menu, as a reward would. Only DLC1 stops the sale from being
                // offered on arrival.
                Player.Instance.ManagerContents.SetContent(new RewardContentInfo { type = "Menu", index = menu });
            }
            UnityHost.RunSeconds(1.2f);
            Assert.Equal(offered, mng.GetCurState() is HUDState_PopupContinueDlcSale);
            NoFaults();
        }
    }
}
