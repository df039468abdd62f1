/*
 * Components attached under a MoveController owner; Init must run first, since it stores the owner
 * and collider the other methods use, hides the renderer and disables the collider. BreakablePart
 * adds a disabled Picker that On makes pickable, routing picks through OnPicked to the local
 * player's part attack until Off or Broken. Projectile turns its collider into a trigger and
 * switches it with a kinematic Rigidbody.
 */
using UnityEngine;

namespace SA2
{
	public class BreakablePart : Dummy
	{
		public BreakParts part;
		public Transform startPosition;
		public Transform cameraPath;
		
		Picker picker;
		bool isOn;
		public bool IsOn { get { return isOn; } }
		
		public override void Init(MoveController owner)
		{
			base.Init( owner );
			
			// With part None no Picker is made, so On, Off and OnPicked do nothing.
			if( part == BreakParts.None )
				return;

			// Guards against a second Picker and a second binding if Init runs again.
			if (picker == null)
			{
				picker = gameObject.AddComponent<Picker>();
				picker.AddHitBinding( this, "OnPicked" );
				picker.enabled = false;
			}
			
			isOn = false;
		}
		void OnDestroy()
		{
			if( picker != null )
			{
				picker.End();
				picker = null;
			}
		}
		public void On(bool show_picker=true)
		{
			if( part == BreakParts.None )
				return;

			if( picker == null )
				return;
			
			if( isOn == true )
				return;
			
			// With show_picker false the part is only flagged on and announced, not made pickable.
			if( show_picker == true )
			{
				picker.enabled = show_picker;
				
				// animation test를 위해.
				Rigidbody rigid = gameObject.AddComponent<Rigidbody>();
				if( rigid != null )
				{
					rigid.mass = 1f;
					rigid.isKinematic = true;
					rigid.interpolation = RigidbodyInterpolation.None;
				}
				
				Vector3 pos = transform.position;
				pos.y += 1f;
				picker.SetMark( pos, Quaternion.identity );
				
				gameObject.layer = LayerMask.NameToLayer( "trigger" );
			}
			
			isOn = true;
			
			GameMgr gm = GameMgr.Instance;
			if( gm != null )
				gm.OnShowBreakablePart(owner, part);
		}
		public void Off()
		{
			if( part == BreakParts.None )
				return;

			if( picker == null )
				return;
			
			if( isOn == false )
				return;
			
			Object.Destroy( GetComponent<Rigidbody>() );
			picker.RemoveMark();
			picker.enabled = false;
			isOn = false;
			
			gameObject.layer = LayerMask.NameToLayer( "dummy" );
		}
		public void Broken()
		{
			// Runs whatever isOn is and notifies the owner first; any Rigidbody added by On stays.
			if( owner != null )
				owner.OnPart_Released(this);
			
			if( picker != null )
			{
				picker.RemoveMark();
				picker.enabled = false;
			}
			
			isOn = false;

			gameObject.layer = LayerMask.NameToLayer( "dummy" );
		}
		public void OnPicked()
		{
			if( isOn == false )
				return;
			
			if( owner != null )
			{
				GameMgr gm = GameMgr.Instance;
				if( gm != null )
					gm.LocalPlayer.TryPartAttack( this );
				else
					Debug.LogError( "gm is null", this );
			}
		}
		
		public int GetSpecialAniIndex()
		{
			BossController bc = owner as BossController;
			if( bc != null )
				return bc.specialAniIndex;
			return 0;
		}
	}
	
	public class Dummy : MonoBehaviour
	{
		protected MoveController owner;
		protected Collider cachedCollider;
		public virtual void Init(MoveController controller)
		{
			gameObject.layer = LayerMask.NameToLayer( "dummy" );
			
			owner = controller;
			if( GetComponent<Renderer>() != null )
				GetComponent<Renderer>().enabled = false;
			
			cachedCollider = GetComponent<Collider>();
			if( cachedCollider != null )
				cachedCollider.enabled = false;
		}
		/// <summary>
		/// Unity defers Destroy to frame end, so DetachChildren empties the child list at once.
		/// </summary>
		public void ClearChild()
		{
			Transform tr = transform;
			int count = tr.childCount;
			for( int i = 0; i < count; i++ )
				Object.DestroyObject( tr.GetChild(i).gameObject );
			tr.DetachChildren();
		}
		public MoveController GetOwner() { return owner; }
	}
	
	public class Projectile : Dummy
	{
		/// <summary>
		/// Overrides the "dummy" layer set by base.Init; the collider stays disabled until On.
		/// </summary>
		public override void Init (MoveController owner)
		{
			base.Init (owner);
			gameObject.layer = LayerMask.NameToLayer( "projectile" );
			
			if( cachedCollider != null )
				cachedCollider.isTrigger = true;
			else
				Debug.LogError( "projectile must have collider", this );
		}
		/// <summary>
		/// Unity sends trigger events only when a Rigidbody is involved, so one is ensured,
		/// kinematic and without gravity so physics never moves it.
		/// </summary>
		public void On()
		{
			if( cachedCollider.enabled == true )
				return;
			
			cachedCollider.enabled = true;
			Rigidbody rigid = GetComponent<Rigidbody>();
			if( rigid == null )
				rigid = gameObject.AddComponent<Rigidbody>();
			
			rigid.mass = 1f;
			rigid.useGravity = false;
			rigid.isKinematic = true;
			rigid.interpolation = RigidbodyInterpolation.None;
		}
		/// <summary>
		/// Only the collider is disabled; the Rigidbody remains for the next On.
		/// </summary>
		public void Off()
		{
			if( cachedCollider.enabled == false )
				return;
			
			cachedCollider.enabled = false;
		}
	}
}
