/*
 * Drives the game's online features through the test host: in-app purchases and restore, sign-in
 * and achievement unlocks, co-op and PvP rooms over Photon, and cloud save upload and download.
 * Each test builds either a fresh app or a main-menu scene. It then sets the test switches on the
 * store stub and PacketController, such as the paid answer, server acceptance and server address.
 * Finally it advances frames or seconds with UnityHost so the answers arrive before anything is
 * asserted. Shared helpers hook purchase results before billing starts, build a multiplayer level
 * whose manager connects on its own, and act out a second client joining and spawning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Android.InAppPurchases;
using UnityEngine;
using Xunit;

namespace SA2.Tests
{
    /// <summary>
    /// Every test sets its own scene and switches, so none depends on the order tests run in.
    /// </summary>
    public class OnlineTests
    {
        /// <summary>A new start of the app with the design data read, as Title reads it.</summary>
        static void Fresh()
        {
            Host.Fresh();
            Host.LoadData();
        }

        /// <summary>The player's profile starts (as the first scene's GameMgr or menu does), which starts billing; the store answers over frames.</summary>
        static List<(int error, int index)> StartBilling()
        {
            var results = new List<(int, int)>();
            // The handler is attached before the profile starts billing, so a result raised while
            // billing starts up is captured as well.
            InAppPurchaseMgr.OnPurchased += (error, index) => results.Add((error, index));
            Player.Instance.Initialize();
            UnityHost.RunFrames(3);
            return results;
        }

        /// <summary>
        /// The HUD states the main-menu scene is built with; tests append the extra states they
        /// visit, such as Settings, Skill or the cloud chooser.
        /// </summary>
        static readonly Type[] Menu = { typeof(HUDState_MainMenu), typeof(HUDState_PopupContinue), typeof(HUDState_PopupConfirm),
            typeof(HUDState_PopupConfirmReward), typeof(HUDState_PopupContinueDlcSale) };

        /// <summary>
        /// The three cases are paid and accepted, which expects code 0 and an unlocked DLC; not
        /// paid, which expects code 54; and paid but refused by the server, which expects
        /// ErrorRefused.
        /// </summary>
        [Theory]
        [InlineData(true, true, 0)]
        [InlineData(false, true, 54)]
        [InlineData(true, false, PacketController.ErrorRefused)]
        public void InApp_the_DLC_sale_shows_the_store_price_and_only_a_paid_purchase_the_server_accepts_unlocks_it(bool paid, bool serverAccepts, int error)
        {
            // The store price is set in Arrive's setup action, before the menu is built, so the
            // sale popup can read it; it is shown with a leading dollar sign.
            HudMainMenuMng mng = MenuScene.Arrive(() => AndroidInAppPurchaseManager.Prices["com.mivafen.animus2.125301"] = "4.99", Menu);
            // Waiting 1.2 seconds lets the sale popup that opens on arrival become the current
            // state.
            UnityHost.RunSeconds(1.2f);
            var sale = mng.State<HUDState_PopupContinueDlcSale>();
            Assert.Same(sale, mng.GetCurState());
            Assert.Equal("$4.99", sale.m_labelPrice.text);

            // A server address lets the receipt check be sent; the no-server test below shows the
            // other path.
            PacketController.Instance.SetServer("http://127.0.0.1/");
            AndroidInAppPurchaseManager.TestPaidAnswer = paid;
            PacketController.AcceptInAppBuy = serverAccepts;
            MenuScene.Click(sale.m_btConfirm);
            // Three frames let the store answer and then the server check come back.
            UnityHost.RunFrames(3);

            var fail = mng.State<HUDState_PopupConfirm>();
            // Each check is tied to error != 0. With code 0, the failure popup is not current, its
            // text does not end in "(0)", and DLC1 is unlocked. With code 54, all three flip.
            Assert.Equal(error != 0, mng.GetCurState() == fail);
            Assert.Equal(error != 0, fail.m_labelDescription.text.EndsWith("(" + error + ")"));
            Assert.Equal(error != 0, Player.Instance.ManagerContents.IsLockedMenu(MenuType.DLC1));
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }

        [Fact]
        public void InApp_a_paid_pouch_is_consumed_at_the_store_then_verified_and_so_not_restored()
        {
            Fresh();
            PacketController.Instance.SetServer("http://127.0.0.1/");
            var results = StartBilling();
            AndroidInAppPurchaseManager.TestPaidAnswer = true;
            PacketController.AcceptInAppBuy = true;

            // Buys pouch 125001 while both the store and the server accept.
            InAppPurchaseMgr.Purchase(125001);
            UnityHost.RunFrames(3);
            // Restore runs after the pouch was consumed, so the second result is code 56 with
            // index -1 rather than a second grant of 125001.
            InAppPurchaseMgr.Restore();

            Assert.Equal(new[] { (0, 125001), (56, -1) }, results);
            // An empty store inventory shows the purchase was consumed there, which is why restore
            // has nothing to hand back.
            Assert.Empty(AndroidInAppPurchaseManager.Client.Inventory.Purchases);
        }

        [Fact]
        public void InApp_without_the_server_address_the_check_is_not_sent_and_the_error_is_raised()
        {
            // No SetServer call follows, so the purchase reaches the check with no server address.
            Fresh();
            var results = StartBilling();
            var errors = new List<int>();
            PacketController.Instance.OnEventError += (code, message) => errors.Add(code);
            AndroidInAppPurchaseManager.TestPaidAnswer = true;
            PacketController.AcceptInAppBuy = true;

            InAppPurchaseMgr.Purchase(125301);
            UnityHost.RunFrames(3);

            // The only error raised is ErrorNoServer, and no purchase result reaches the listener,
            // not even a failure.
            Assert.Equal(new[] { PacketController.ErrorNoServer }, errors);
            Assert.Empty(results);
        }

        [Fact]
        public void InApp_restore_in_Settings_grants_the_DLC_the_store_holds_as_bought()
        {
            HudMainMenuMng mng = MenuScene.Arrive(Menu.Append(typeof(HUDState_MenuSetting)).ToArray());
            UnityHost.RunSeconds(1.2f);
            // Dismisses the sale popup that opens on arrival, so the next states can be reached.
            MenuScene.Click(mng.State<HUDState_PopupContinueDlcSale>().m_btCancel);

            // Bought before, with no screen of this profile listening: the store holds it, the profile doesn't.
            PacketController.Instance.SetServer("http://127.0.0.1/");
            AndroidInAppPurchaseManager.TestPaidAnswer = true;
            PacketController.AcceptInAppBuy = true;
            InAppPurchaseMgr.Purchase(125301);
            UnityHost.RunFrames(3);
            // DLC1 is still locked: the purchase reached the store but nothing granted it to the
            // profile.
            Assert.True(Player.Instance.ManagerContents.IsLockedMenu(MenuType.DLC1));

            mng.NextState("MenuSetting");
            // Restore in Settings asks the store for held purchases and grants DLC1 from them.
            MenuScene.Click(mng.State<HUDState_MenuSetting>().m_btRestore);

            Assert.False(Player.Instance.ManagerContents.IsLockedMenu(MenuType.DLC1));
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }

        /// <summary>
        /// Places GameCore and initialises it; two frames let the sign-in finish.
        /// </summary>
        static void SignIn()
        {
            GameCore core = Host.Place<GameCore>("GameCore");
            core.Init();
            UnityHost.RunFrames(2);
        }

        [Fact]
        public void SignIn_GameCore_connects_to_Google_Play_and_sets_up_achievements()
        {
            Fresh();
            // Before sign-in, a level-up records no achievement.
            AchievementMgr.OnLevelUp(10);
            Assert.Empty(GooglePlayManager.Instance.Achievements);

            SignIn();
            AchievementMgr.OnLevelUp(10);

            // After sign-in, the same level 10 unlocks exactly one achievement.
            Assert.Equal(new[] { "CgkIu_zijtUdEAIQAg" }, GooglePlayManager.Instance.Achievements.ConvertAll(a => a.Id));
        }

        [Fact]
        public void Achievements_set_up_at_sign_in_unlock_on_a_skill_level_up_to_the_top_level_and_Settings_shows_them()
        {
            HudMainMenuMng mng = MenuScene.Arrive(Menu.Append(typeof(HUDState_MenuSkill)).Append(typeof(HUDState_MenuSetting)).ToArray());
            UnityHost.RunSeconds(1.2f);
            MenuScene.Click(mng.State<HUDState_PopupContinueDlcSale>().m_btCancel);
            // One step short of the top: each of the seven boxes at the skill table's last level 50 makes level 351.
            Player.Instance.Level = 350;
            // Enough memory shards that spending cost does not block the level-up.
            Player.Instance.Memoryshard = 100000;
            foreach (SkillType type in Player.Instance.DicPassive.Keys.ToList())
            {
                // HP sits one below the last skill level and every other skill is at it, so
                // raising HP completes the set.
                Player.Instance.DicPassive[type] = type == SkillType.AddMaxHP ? 49 : 50;
            }

            mng.NextState("MenuSkill");
            var skill = mng.State<HUDState_MenuSkill>();
            // Takes the first box of the stat grid as the HP box; this relies on the grid's child
            // order.
            UICom_StatBox hp = skill.m_gridStat.transform.GetChild(0).GetComponent<UICom_StatBox>();
            MenuScene.Click(hp.m_btUp);
            MenuScene.Click(hp.m_btUp);
            Assert.Equal("351", skill.m_labelNextLev.text);
            MenuScene.Click(skill.m_btConfirm);
            Assert.Equal("351", skill.m_labelCurrLev.text);
            // Confirming the level-up to 351 unlocks the top-level achievement.
            Assert.Contains("CgkIu_zijtUdEAIQBg", GooglePlayManager.Instance.Achievements.ConvertAll(a => a.Id));

            mng.NextState("MenuSetting");
            // The service button in Settings opens the achievements screen.
            MenuScene.Click(mng.State<HUDState_MenuSetting>().m_btService);
            Assert.True(GooglePlayManager.Instance.AchievementsUIShown);
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }

        /// <summary>
        /// Level 9 unlocks none, level 50 unlocks two, and level 351 unlocks five.
        /// </summary>
        [Theory]
        [InlineData(9, 0)]
        [InlineData(50, 2)]
        [InlineData(351, 5)]
        public void Achievements_unlock_only_those_whose_level_is_reached(int level, int unlocked)
        {
            Fresh();
            SignIn();

            AchievementMgr.OnLevelUp(level);

            Assert.Equal(unlocked, GooglePlayManager.Instance.Achievements.Count);
        }

        /// <summary>
        /// Slots and Outfit are paired by index: weapon 30000, then the five armour items.
        /// </summary>
        static readonly string[] Slots = { "weapon", "head", "upper", "lower", "gloves", "boots" };
        static readonly int[] Outfit = { 30000, 50000, 50010, 50020, 50030, 50040 };

        /// <summary>A co-op or PvP level as its scene holds it: ground and camera, the manager with its PhotonView and
        /// its player spawners, and the player prefab with a PhotonView. The manager connects as it wakes.</summary>
        static T Level<T>(params string[] spawners) where T : MultiPlayMgr
        {
            Fresh();
            // Disconnecting first makes the level's manager start its own connection.
            PhotonNetwork.Disconnect();
            CombatScene.Level();
            CombatScene.PlayerPrefab<BladePlayerAnimation>("Blade");
            // The player prefab needs a PhotonView so spawned players can be networked.
            Resources.Load<GameObject>("Player/Blade/Player").AddComponent<PhotonView>();
            // The outfit's parts: a skinned mesh bound to the body's model bone.
            for (int k = 1; k < Outfit.Length; k++)
            {
                SDataItem part = SystemDataMgr.Instance.ItemMgr.Find(Outfit[k]);
                Resources.Register("Item/" + part.Type + "/" + part.Prefab, UnityHost.CreateAsset(part.Prefab, go =>
                {
                    var mesh = new GameObject("Model");
                    mesh.transform.parent = go.transform;
                    var r = mesh.AddComponent<SkinnedMeshRenderer>();
                    // Binds the mesh to its own Model transform, standing in for the body's model
                    // bone.
                    r.rootBone = mesh.transform;
                    r.sharedMesh = new Mesh();
                }));
            }
            return Host.Place<T>("GameMgr", m =>
            {
                // The manager's view id is fixed at 1 so the RPCs the tests send reach it.
                m.gameObject.AddComponent<PhotonView>().viewID = 1;
                m.keyMothers = new Mother[0];
                for (int i = 0; i < spawners.Length; i++)
                {
                    var s = new GameObject(spawners[i]).AddComponent<PlayerSpawner>();
                    // Spawners are spread 3 units apart along x, so slot i sits at x = 3i.
                    s.transform.position = new Vector3(3f * i, 0f, 0f);
                    for (int k = 0; k < Slots.Length; k++)
                    {
                        CombatScene.Set(s, Slots[k], Outfit[k]);
                    }
                    // Each spawner name must match a public field of T; GetField returns null
                    // otherwise, and SetValue then throws.
                    typeof(T).GetField(spawners[i]).SetValue(m, s);
                }
            });
        }

        static PhotonPlayer Join(MultiPlayMgr gm)
        {
            // The joining player reports GameProcess.Init in its custom properties, and that lets
            // the master give out slots.
            PhotonPlayer other = PhotonNetwork.TestJoinPlayer("Other");
            var init = new ExitGames.Client.Photon.Hashtable();
            init["GameProcess"] = (int)GameMgr.GameProcess.Init;
            other.SetCustomProperties(init);
            UnityHost.RunFrames(2);
            // After two frames this client has spawned in slot 0 as Player_1 and moved to Create.
            Assert.Equal("Player_1", gm.LocalPlayer.name);
            Assert.Equal(GameMgr.GameProcess.Create, gm.CurProcess);
            return other;
        }

        /// <summary>A second client joins and reaches Init; the master gives out the slots and this client spawns in slot 0;
        /// the other spawns in slot 1 and tells this one, and once both are there the game starts 3 s later.</summary>
        static PhotonPlayer SecondPlayer(MultiPlayMgr gm, TeamType team)
        {
            PhotonPlayer other = Join(gm);
            // Stands in for the other client's spawn message; 2001 is the id the tests later use
            // to find that controller.
            gm.photonView.RPC("RPC_SpawnRemotePlayer", PhotonTargets.All, 2001, 1, team, 1, "Player_2");
            // The game starts 3 seconds after both players are there; 3.2 seconds covers that
            // delay.
            UnityHost.RunSeconds(3.2f);
            return other;
        }

        [Fact]
        public void CoOp_creates_a_room_spawns_both_players_starts_and_plays_on_when_the_other_leaves()
        {
            CoOpMgr gm = Level<CoOpMgr>("playerSpawner1", "playerSpawner2", "playerSpawner3");
            UnityHost.RunFrames(5);
            // Five frames are enough for the manager to connect and create a room, with this
            // client as master.
            Assert.True(NetworkMgr.IsInRoom() && NetworkMgr.IsMasterClient());
            Assert.Equal(GameMgr.GameProcess.Init, gm.CurProcess);
            Assert.Null(gm.LocalPlayer);

            Player.Instance.Level = 33;
            PhotonPlayer other = SecondPlayer(gm, TeamType.Blue);
            MoveController remote = gm.FindSpawnedController(2001);
            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);
            // The level set before spawning is carried into the local player.
            Assert.Equal(33, gm.LocalPlayer.Level);
            Assert.Equal("Player_2", remote.name);
            Assert.True(remote.gameObject.activeSelf && gm.LocalPlayer.gameObject.activeSelf);

            PhotonNetwork.TestLeavePlayer(other);
            UnityHost.RunFrames(2);

            // Unity's bool conversion of a destroyed object is false, so this checks that the
            // remote player was removed.
            Assert.False(remote);
            // Only the local controller is left, and play continues.
            Assert.Single(gm.SpawnedControllers);
            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }

        [Fact]
        public void CoOp_the_other_leaving_before_it_spawned_lets_this_player_start_alone()
        {
            CoOpMgr gm = Level<CoOpMgr>("playerSpawner1", "playerSpawner2", "playerSpawner3");
            UnityHost.RunFrames(5);
            PhotonPlayer other = Join(gm);

            PhotonNetwork.TestLeavePlayer(other);
            // Without the other's spawn, the 3-second start still goes ahead once it has left.
            UnityHost.RunSeconds(3.2f);

            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);
            Assert.Single(gm.SpawnedControllers);
        }

        [Theory]
        [InlineData("leave", "win")]
        [InlineData("die", "loose")]
        [InlineData("time", "draw")]
        public void PvP_starts_with_two_players_and_ends_at_a_leave_a_death_or_the_time_limit(string end, string result)
        {
            // PvP uses two spawners, one per player.
            PVPMgr gm = Level<PVPMgr>("playerSpawner1", "playerSpawner2");
            UnityHost.RunFrames(5);
            PhotonPlayer other = SecondPlayer(gm, TeamType.Red);
            Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);

            if (end == "leave")
            {
                PhotonNetwork.TestLeavePlayer(other);
            }
            else if (end == "die")
            {
                // Ends the match by the local player's death.
                gm.LocalPlayerSpawner.OnSpawnedDie();
            }
            else
            {
                // After 59 seconds the match is still running; the 1.5 seconds that follow carry
                // it past the time limit.
                UnityHost.RunSeconds(59f);
                Assert.Equal(GameMgr.GameProcess.Play, gm.CurProcess);
            }
            UnityHost.RunSeconds(1.5f);

            Assert.Equal(GameMgr.GameProcess.WaitEnd, gm.CurProcess);
            // The result word is checked in the log as spelt there.
            Assert.Contains(result, UnityHost.Log);
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }

        [Theory]
        [InlineData(true, 7)]
        [InlineData(false, 9)]
        public void Cloud_upload_then_download_offers_both_copies_and_the_chosen_one_becomes_the_save(bool takeCloud, int level)
        {
            HudMainMenuMng mng = MenuScene.Arrive(Menu.Append(typeof(HUDState_MenuSetting)).Append(typeof(HUDState_PopupCloudChoose)).ToArray());
            UnityHost.RunSeconds(1.2f);
            MenuScene.Click(mng.State<HUDState_PopupContinueDlcSale>().m_btCancel);
            mng.NextState("MenuSetting");
            var setting = mng.State<HUDState_MenuSetting>();
            // Opens the Cloud tab of Settings.
            MenuScene.Click(setting.m_listTabs[(int)HUDState_MenuSetting.SettingTab.Cloud]);
            // The same continue popup confirms both the upload and the download.
            var confirm = mng.State<HUDState_PopupContinue>().m_btConfirm;
            Player.Instance.Level = 7;
            Player.Instance.WritePlayerData();
            // The level is written into the player data and saved, so the local copy holds level 7
            // before uploading.
            Player.Instance.SaveData();

            // Nothing in the cloud yet: the save goes up at once.
            MenuScene.Click(setting.m_btUpload);
            MenuScene.Click(confirm);
            // After the upload the local copy moves on to level 9, so the two copies differ.
            Player.Instance.Level = 9;
            Player.Instance.WritePlayerData();
            Player.Instance.SaveData();

            MenuScene.Click(setting.m_btDownload);
            MenuScene.Click(confirm);
            var choose = mng.State<HUDState_PopupCloudChoose>();
            Assert.Same(choose, mng.GetCurState());
            // The chooser shows the local level 9 and the cloud level 7.
            Assert.Contains(" : 9\n", choose.m_labelLocal.text);
            Assert.Contains(" : 7\n", choose.m_labelCloud.text);

            // Confirm takes the cloud copy and cancel keeps the local one.
            MenuScene.Click(takeCloud ? choose.m_btConfirm : choose.m_btCancel);
            UnityHost.RunSeconds(1.2f);

            // Taking the cloud copy returns to the Title scene, while keeping the local one does
            // not.
            Assert.Equal(takeCloud, UnityHost.ActiveSceneName == "Title");
            // Reloading the save gives 7 for the cloud choice and 9 for the local one.
            Assert.Equal(level, MenuScene.Reload().Level);
            Assert.True(UnityHost.Exceptions.Count == 0, string.Join("\n", UnityHost.Exceptions));
        }
    }
}
