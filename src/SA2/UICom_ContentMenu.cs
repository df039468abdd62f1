/*
 * Keeps a menu entry in step with the player's lock state for menuType. Start applies the state,
 * and Update polls it every frame and reapplies it only when it changes.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_ContentMenu : MonoBehaviour 
	{
		public ContentType contentType;
		public MenuType menuType;
		public UISprite sprLocked;
		
		private bool isLocked;
		
		void Start() 
		{
			CheckLocked();
		}
		
		void Update()
		{
			if (isLocked != Player.Instance.ManagerContents.IsLockedMenu(menuType))
			{
				CheckLocked();
			}
		}
		
		public void CheckLocked()
		{
			isLocked = Player.Instance.ManagerContents.IsLockedMenu(menuType);
			
			// With a lock sprite, only that overlay is toggled. Without one, the whole object is
			// hidden, and since an inactive object gets no Update, something else must call
			// CheckLocked to show it again.
			if( isLocked )
			{
				if( sprLocked != null )
				{
					sprLocked.gameObject.SetActive(true);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
			else
			{
				if( sprLocked != null )
				{
					sprLocked.gameObject.SetActive(false);
				}
				else
				{
					gameObject.SetActive(true);
				}
			}
		}
	}
}
