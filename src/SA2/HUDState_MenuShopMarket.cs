/*
 * Lists market items for one of three shop tabs and refreshes that list whenever the tab changes
 * or a purchase is confirmed. Each rebuild passes the filtered list to the inherited
 * CreateItemBox, then calls CheckNexting and CheckBuying. Entering the screen resets to tab 0,
 * except when the continue popup is the current state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
	public class HUDState_MenuShopMarket : HUDState_MenuShop {
		[Space(10)]
		public HUDEventControlButton	m_btLeft;
		public HUDEventControlButton	m_btRight;

		// Methods.
		protected override void Awake() {
			base.Awake();
			m_stateName = "MenuShopMarket";
		}

		public override void Initialize(HudMng hudMng, int state) {
			base.Initialize(hudMng, state);
		}

		/// <summary>
		/// Walks the player's Market contents and keeps entries whose count is positive or -1. Each
		/// entry's item is converted to an int and looked up in the current tab's market table, and
		/// entries missing from that table are dropped, so the result follows the contents
		/// dictionary's order.
		/// </summary>
		private List<SDataMarket> GetContentList() {
			var listMarket = SystemDataMgr.Instance.MarketMgr.FindDictionary((ShopType) m_tabShop);
			var listContent = Player.Instance.ManagerContents.GetContentsDictionary(ContentType.Market);
			var listRet = new List<SDataMarket>();

			foreach (var market in listContent.Values) {
				if (market.count > 0 || market.count == -1) {
					var data = System.Convert.ToInt32(market.item);
					if (listMarket.ContainsKey(data)) {
						listRet.Add(listMarket[data]);
					}
				}
			}

			return listRet;
		}

		public override void StateEnable() {
			base.StateEnable();
			// If the screen is re-enabled while the continue popup is still current, the tab and
			// item list are left untouched.
			if (m_hudMng.GetCurState() is HUDState_PopupContinue) {
				return;
			}

			m_tabShop = 0;

			CreateItemBox(GetContentList(), false);

			CheckNexting();
			CheckBuying();
		}

		public override void StateDisable() {
			base.StateDisable();
		}

		protected override void LinkEventControls() {
			base.LinkEventControls();

			m_btLeft.OnEventClick		+= OnMenuLeft;
			m_btRight.OnEventClick		+= OnMenuRight;
		}

		protected override void UnLinkEventControls() {
			base.UnLinkEventControls();

			m_btLeft.OnEventClick		-= OnMenuLeft;
			m_btRight.OnEventClick		-= OnMenuRight;
		}

		/// <summary>
		/// Moves one tab to the left and wraps around, so tab 0 becomes -1 and then 2; the page
		/// index m_tabNext also goes back to 0.
		/// </summary>
		private void LeftMenu() {
			m_tabNext = 0;
			m_tabShop--;
			if (m_tabShop < 0) {
				m_tabShop = 2;
			}

			CreateItemBox(GetContentList(), false);

			CheckNexting();
			CheckBuying();
		}

		/// <summary>
		/// Pad actions run the menu change only on press, while HUD control clicks run it every
		/// time.
		/// </summary>
		private void OnMenuLeft(object args) {
			var action = args as InControl.PlayerAction;
			if (action != null && action.WasPressed) {
				LeftMenu();
			}

			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				LeftMenu();
			}
		}

		/// <summary>
		/// Moves one tab to the right and wraps around, so tab 2 becomes 3 and then 0.
		/// </summary>
		private void RightMenu() {
			m_tabNext = 0;
			m_tabShop++;
			if (m_tabShop > 2) {
				m_tabShop = 0;
			}

			CreateItemBox(GetContentList(), false);

			CheckNexting();
			CheckBuying();
		}

		private void OnMenuRight(object args) {
			var action = args as InControl.PlayerAction;
			if (action != null && action.WasPressed) {
				RightMenu();
			}

			var eventControl = args as HUDEventControl;
			if (eventControl != null) {
				RightMenu();
			}
		}

		protected override void CallbackConfirmBuy() {
			base.CallbackConfirmBuy();
			// The list is rebuilt after the base purchase so that an item whose count drops to
			// zero disappears.
			CreateItemBox(GetContentList(), true);
			Util.PlayParticle("Particle/UI/UI_A2_Market_01", ((HudMainMenuMng)m_hudMng).m_trsEffect);
		}
	}
}
