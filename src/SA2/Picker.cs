/*
 * A trigger zone that tracks whether a Player-tagged collider is inside and tells GameMgr on entry
 * and exit. It broadcasts the HitTrigger bindings when OnTriggerHit is called while the player is
 * inside, and the InTrigger bindings when it becomes usable again with the player inside. Awake
 * forces the collider to be a trigger on the "picker" layer and loads a mark prefab. Start or
 * SetMark instantiate that mark, and its visibility follows the enabled state and the usable flag.
 * End shuts the zone off and removes the component.
 */
using System.Linq;
using UnityEngine;

namespace SA2
{	
	[RequireComponent(typeof(Collider))]
	public class Picker : MonoBehaviour
	{
		public ComponentBinding[] InTrigger = null;
		public ComponentBinding[] HitTrigger = null;
		public Transform mark_pos = null;
		
		bool 				is_in = false;
		/// <summary>
		/// This resource path is loaded in Awake and unloaded by the same path in OnDestroy.
		/// </summary>
		readonly string		particle = "Particle/ETC/Mark";
		GameObject			prefab = null;
		GameObject			mark = null;
		Collider            cachedCollider = null;
		
		/// <summary>
		/// While false, enter and stay events are ignored, but exit still clears is_in.
		/// </summary>
		bool 				usable = true;

		public bool Is_In { get { return is_in; } }

		void Awake()
		{
			cachedCollider = GetComponent<Collider>();
			cachedCollider.isTrigger = true;
			gameObject.layer = LayerMask.NameToLayer("picker");
			prefab = ResourcesMgr.LoadGameObject(particle);
		}
		
		void Start()
		{
			if (mark_pos != null)
			{
				// The mark is created only when mark_pos is set. It is placed under mark_pos with
				// unit local scale.
				mark = (GameObject)GameObject.Instantiate( prefab );
				if (mark != null)
				{
					mark.transform.parent = mark_pos;
					Util.SetParent( mark_pos, mark.transform );
					mark.transform.localScale	 = Vector3.one;
				}
			}
		}

		void OnDestroy()
		{
			if (mark != null)
			{
				Destroy( mark );
			}
			ResourcesMgr.UnloadObject(particle);
			prefab = null;
		}
		
		public void SetMark( Vector3 position, Quaternion rotation )
		{
			if (prefab != null)
			{
				// Assigning the parent keeps the given world position and rotation.
				mark = (GameObject)GameObject.Instantiate( prefab, position, rotation );
				if (mark != null)
					mark.transform.parent = transform;
			}
		}

		/// <summary>
		/// Arrays have a fixed size, so the list is rebuilt on each call. Duplicate bindings are
		/// not checked.
		/// </summary>
		public void AddHitBinding(MonoBehaviour mono, string method)
		{
			ComponentBinding binding = new ComponentBinding();
			binding.component 	= mono;
			binding.method 		= method;
			if(HitTrigger != null)
			{
				var list = HitTrigger.ToList();
				list.Add(binding);
				HitTrigger = list.ToArray();
			}
			else
			{
				HitTrigger = new ComponentBinding[]{binding};
			}
		}

		void OnEnable()
		{
			if (mark != null) mark.SetActive(true);

			// Trigger messages can still reach a disabled script, so the collider itself is
			// switched off to stop them.
			cachedCollider.enabled = true;
		}

		void OnDisable()
		{
			if (mark != null) mark.SetActive(false);

			cachedCollider.enabled = false;
		}

		public void Usable()
		{
			usable = true;
			if (mark != null) mark.SetActive(true);
			// No new enter event arrives for a player who is already inside, so InTrigger fires
			// here instead.
			if (is_in)
				Util.BroadCastEvent(InTrigger);
		}
		
		public void UnUsable()
		{
			usable = false;
			if (mark != null) mark.SetActive(false);
		}
		
		protected bool OnTriggerEnter( Collider collider )
		{
			if( usable == false ) return false;
			
			if( collider.CompareTag( "Player" ) )
			{
				is_in = true;
				GameMgr.Instance.OnEnterPicker( this );
				return true;
			}
			return false;
		}
		
		protected void OnTriggerStay( Collider collider )
		{
			if( usable == false ) return;

			// This sets is_in for a player who was already inside when the zone became usable,
			// without calling GameMgr.OnEnterPicker.
			if( !is_in && collider.CompareTag( "Player" ) )
			{
				is_in = true;
			}
		}
		
		protected bool OnTriggerExit( Collider collider )
		{
			// Exit is not gated by usable, so is_in is cleared even while the zone is unusable.
			if( collider.CompareTag( "Player" ) )
			{
				is_in = false;
				GameMgr.Instance.OnExitPicker();
				return true;
			}
			return false;
		}

		public void OnTriggerHit()
		{
			if( is_in )
				Util.BroadCastEvent( HitTrigger );
		}
		
		public void RemoveMark()
		{
			if ( mark != null )
				Destroy( mark );
		}
		public void End()
		{
			usable = false;
			RemoveMark();

			cachedCollider.enabled = false;

			// Only this component is destroyed. The GameObject and its now-disabled collider
			// remain.
			Destroy( this );
		}
	}
}
