/*
 * Drives a character's Mecanim animator and the visual side effects tied to it: weapon objects and
 * their animators, weapon trails, pooled particles, named dummy attach points and camera effects.
 * Init (or SimpleInit) caches the transform and bones, then loads the particle prefabs, the trail
 * material and the weapons from the owning MoveController's weapon and element types. Clear
 * unloads those resources by rebuilding the same paths, so those types must not change in between.
 * Most action entry points call ClearAll first, which stops movement, restores the collider, stops
 * trails and releases tracked particles before a new state is played. Many private helpers take
 * one comma-separated string and split it into fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace SA2
{
	public class CharacterAnimation : MecanimBehaviour
	{
		public UnityEngine.GameObject[] particles;
		public string[] elementParticles;
		
		/// <summary>
		/// Prefabs keyed by prefab.name; every prefab added here is also registered with Pools, so
		/// instances are acquired from and released to the pool.
		/// </summary>
		protected Dictionary<string, UnityEngine.GameObject> particlePrefabs = new Dictionary<string, UnityEngine.GameObject>();
		/// <summary>
		/// At most one live instance per prefab name. StartParticle fills it; EndParticle and
		/// ClearManagedParticles release entries back to Pools.
		/// </summary>
		protected Dictionary<string, UnityEngine.GameObject> managedParticles = new Dictionary<string, UnityEngine.GameObject>();
		/// <summary>
		/// Dummy child objects keyed by their GameObject name, which particle strings refer to as
		/// attach points.
		/// </summary>
		protected Dictionary<string, UnityEngine.GameObject> dummyObjects = new Dictionary<string, UnityEngine.GameObject>();

		private Material trailMaterial = null;
		
		protected MoveController owner = null;
		
		protected Transform cachedTrasform = null;

		/// <summary>
		/// Read by the condition registered in SetMecanim; Stun sets it and ReleaseStun clears it.
		/// </summary>
		protected bool stun = false;
		
		protected UnityEngine.GameObject mainWeapon_R = null;
		protected UnityEngine.GameObject mainWeapon_L = null;
		
		protected Animator weapon_R_Animator = null;
		protected Animator weapon_L_Animator = null;
		
		protected UnityEngine.GameObject subWeapon_R = null;
		
		protected MeleeWeaponTrail mainWeaponTrail_R = null;
		protected MeleeWeaponTrail mainWeaponTrail_L = null;

		
		/// <summary>
		/// Full-path hashes are compared with GetCurrentAnimatorStateInfo(0).fullPathHash, so each
		/// string must match the controller's layer and sub-state path exactly.
		/// </summary>
		protected int neutral_State = Animator.StringToHash("Base Layer.Neutral");

		protected int hit1_State = Animator.StringToHash("Base Layer.Hit.Hit1");
		protected int hit2_State = Animator.StringToHash("Base Layer.Hit.Hit2");
		protected int hit3_State = Animator.StringToHash("Base Layer.Hit.Hit3");
		protected int explode_State = Animator.StringToHash("Base Layer.Hit.Explode");

		protected int die_State = Animator.StringToHash("Base Layer.Die");

		protected int stun_State = Animator.StringToHash("Base Layer.Stun");

		protected int startFatal1_State = Animator.StringToHash("Base Layer.StartFatal1");
		protected int fatal1Hold_State = Animator.StringToHash("Base Layer.Fatal1_Hold");
		protected int fatal1Hit_State = Animator.StringToHash("Base Layer.Fatal1_Hit");
		protected int fatal1Attack_State = Animator.StringToHash("Base Layer.Fatal1_Attack");
		
		/// <summary>
		/// Indexed by a breakable part's special animation index minus one; index 1 selects
		/// Special_Fatal_Attack1.
		/// </summary>
		protected int[] specialFatalAttack_State = {
			Animator.StringToHash("Base Layer.Special_Fatal_Attack1"),
			Animator.StringToHash("Base Layer.Special_Fatal_Attack2"),
			Animator.StringToHash("Base Layer.Special_Fatal_Attack3"),
			Animator.StringToHash("Base Layer.Special_Fatal_Attack4"),
			Animator.StringToHash("Base Layer.Special_Fatal_Attack5"),
			Animator.StringToHash("Base Layer.Special_Fatal_Attack6"),
		};

		protected int backAttack_State = Animator.StringToHash("Base Layer.Back_Attack");
		protected int backHold_State = Animator.StringToHash("Base Layer.Back_Hold");
		protected int backRelease_State = Animator.StringToHash("Base Layer.Back_Release");
		protected int backHit_State = Animator.StringToHash("Base Layer.Back_Hit");

		protected int parryAttack_State = Animator.StringToHash("Base Layer.Parry_Attack");

		protected int encounter_State = Animator.StringToHash("Base Layer.Encounter");
		
		private Transform bip001_Footsteps = null;
		
		private Transform bip001 = null;

		/// <summary>
		/// One-shot flag so SetMecanim registers its state bindings only once per component.
		/// </summary>
		protected bool initMecanim = true;


		/// <summary>
		/// Lighter setup than Init: no particle prefabs or dummies are loaded, so PlayParticle and
		/// CreateParticle with a dummy name find nothing to use.
		/// </summary>
		public void SimpleInit(MoveController move_controller)
		{
			owner = move_controller;

			cachedTrasform = transform;
			
			bip001_Footsteps = Util.FindRecursively(cachedTrasform, "Bip001 Footsteps");
			bip001 = Util.FindRecursively(cachedTrasform, "Bip001");
			
			SetWeapons();
		}

		/// <summary>
		/// Order matters: owner and cachedTrasform must be set before SetParticlePrefabs,
		/// SetWeapons and SetDummyObjects, which all read them.
		/// </summary>
		public virtual void Init(MoveController move_controller)
		{
			owner = move_controller;
			
			cachedTrasform = transform;
			
			bip001_Footsteps = Util.FindRecursively(cachedTrasform, "Bip001 Footsteps");
			bip001 = Util.FindRecursively(cachedTrasform, "Bip001");
            
			SetParticlePrefabs();
			SetWeapons();
			SetDummyObjects();
		}
		
		/// <summary>
		/// Releases what Init loaded. The trail and particle paths are rebuilt from the owner's
		/// current element type, weapon type and the distortion setting.
		/// </summary>
		public virtual void Clear()
		{
			if( trailMaterial != null ) {
				// Same path rule as SetWeapons, so the unload targets the material that was loaded
				// there.
				string mat_path = "Material/TrailElement/" + owner.ElementType;
				if( GameCore.UseDistortion ) {
					mat_path = "Material/TrailElement_Distortion/" + owner.ElementType;
				}
				ResourcesMgr.UnloadObject(mat_path);
				trailMaterial = null;
			}
			
			// A None weapon type loaded no element particles, so there is nothing to unload.
			if( owner.Weapon_Type != ItemType.None ) {
				foreach( string particle_name in elementParticles ) {
					string particle_path = "Particle/" + owner.Weapon_Type + "/" + owner.ElementType + "/" + particle_name;
					ResourcesMgr.UnloadObject(particle_path);
				}
			}

			// Nulling the serialized array means a later SetParticlePrefabs on this component adds
			// no inspector prefabs.
			for( int i = 0; i < particles.Length; ++i ) {
				particles[i] = null;
			}

			
			List<string> keys = new List<string>(particlePrefabs.Keys);
			foreach( string key in keys ) {
				particlePrefabs[key] = null;
			}
			particlePrefabs.Clear();
			// Releases any still-running tracked particles to the pool before the dictionary is
			// emptied.
			ClearManagedParticles();
			
			dummyObjects.Clear();
		}
		
		public virtual void Reset()
		{
			stun = false;
			
			ShowMainWeapon("Both");
			PlayWeaponAnimation("Idle,Both");
		}
		
		/// <summary>
		/// Binds the stun flag to the Stun state and passes ClearAll to TransitionIn for the stun,
		/// fatal, back, parry and hit states, plus ShowFatal1 for Fatal1.
		/// </summary>
		protected virtual void SetMecanim()
		{
			if( !initMecanim ) {
				return;
			}
			
			// Returns without clearing initMecanim, so a later call retries once states and
			// animator exist.
			if( states == null || animator == null ) {
				return;
			}

			animator.applyRootMotion = false;
			animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			animator.updateMode = AnimatorUpdateMode.Normal;

			states[()=> stun] = "Stun";
			states["Base Layer.Stun"].TransitionIn(ClearAll);
			
			states["Base Layer.Fatal1_Hold", "Base Layer.Fatal1_Hit"].TransitionIn(ClearAll);
			states["Base Layer.Fatal2_Hold", "Base Layer.Fatal2_Hit"].TransitionIn(ClearAll);

			states["Base Layer.StartFatal1"].TransitionIn(ClearAll);
			states["Base Layer.Fatal1"].TransitionIn(ClearAll).TransitionIn(ShowFatal1);

			states["Base Layer.Fatal1_Attack"].TransitionIn(ClearAll);
			states["Base Layer.Fatal2_Attack"].TransitionIn(ClearAll);
			states["Base Layer.Special_Fatal_Attack1", 
				"Base Layer.Special_Fatal_Attack2", 
				"Base Layer.Special_Fatal_Attack3", 
				"Base Layer.Special_Fatal_Attack4", 
				"Base Layer.Special_Fatal_Attack5", 
				"Base Layer.Special_Fatal_Attack6"].TransitionIn(ClearAll);
			
			states["Base Layer.Back_Attack", 
				"Base Layer.Back_Hold", 
				"Base Layer.Back_Hit", 
				"Base Layer.Back_Release"].TransitionIn(ClearAll);
			
			states["Base Layer.Parry_Attack"].TransitionIn(ClearAll);
			
			states["Base Layer.Hit.Hit1", 
				"Base Layer.Hit.Hit2", 
				"Base Layer.Hit.Hit3",
				"Base Layer.Hit.Explode"].TransitionIn(ClearAll);

			
			initMecanim = false;
		}
		
		/// <summary>
		/// Serialized prefabs are added first; element particles load from Particle/{weapon
		/// type}/{element type}/{name}, and a missing resource is skipped silently.
		/// </summary>
		public virtual void SetParticlePrefabs()
		{
			foreach( GameObject prefab in particles ) {
				if( prefab != null ) {
					AddParticlePrefab(prefab.name, prefab);
				}
			}
			
			if( owner.Weapon_Type != ItemType.None ) {
				foreach( string particle_name in elementParticles ) {
					string particle_path = "Particle/" + owner.Weapon_Type + "/" + owner.ElementType + "/" + particle_name;
					GameObject particle = ResourcesMgr.LoadGameObject(particle_path);
					if( particle != null ) {
						AddParticlePrefab(particle_name, particle);
					}
				}
			}
		}
		

		/// <summary>
		/// The dictionary key is prefab.name, not the name argument; a prefab whose name is already
		/// present is ignored and not pooled twice.
		/// </summary>
		protected void AddParticlePrefab(string name, GameObject prefab)
		{
			if( prefab == null ) {
				Debug.LogError("add particle prefab is null", this);
				return;
			}
			
			if( particlePrefabs.ContainsKey(prefab.name) ) {
				return;
			}
			
			/// 保证Pool的物体在内
			Pools.AddToPool(prefab);
			
			particlePrefabs.Add(prefab.name, prefab);
		}
		
		
		/// <summary>
		/// Loads the shared trail material once, then adopts the first child of the Weapon_R and
		/// Weapon_L bones as the main weapons.
		/// </summary>
		protected virtual void SetWeapons() {
            // With distortion on, the path switches to the TrailElement_Distortion folder; a
            // missing material is logged and trails keep their own material.
            if( trailMaterial == null ) {
				string mat_path = "Material/TrailElement/" + owner.ElementType;
				if( GameCore.UseDistortion ) {
					mat_path = "Material/TrailElement_Distortion/" + owner.ElementType;
				}
				trailMaterial = ResourcesMgr.LoadMaterial(mat_path);
				if( trailMaterial == null ) {
					Debug.LogError("trail material is null " + owner.ElementType, this);
				}
            }
			
			Transform weapon_R = Util.FindRecursively(cachedTrasform, "Weapon_R");
			// Skipped when mainWeapon_R is already set, so calling SimpleInit and then Init keeps
			// the weapon found first.
			if( weapon_R != null && weapon_R.childCount > 0 && mainWeapon_R == null ) {
				mainWeapon_R = weapon_R.GetChild(0).gameObject;
				
				if( mainWeapon_R != null ) {
					mainWeapon_R.SetActive(true);
					
					weapon_R_Animator = mainWeapon_R.GetComponentInChildren<Animator>();
					// An Animator without a controller is destroyed and dropped, so
					// PlayWeaponAnimation skips that hand.
					if( weapon_R_Animator != null && weapon_R_Animator.runtimeAnimatorController == null ) {
						
						Destroy(weapon_R_Animator);
						weapon_R_Animator = null;
					}
					
					mainWeaponTrail_R = mainWeapon_R.GetComponentInChildren<MeleeWeaponTrail>();
					if( mainWeaponTrail_R != null ) {
						if( trailMaterial != null ) {
							mainWeaponTrail_R.SetMaterial(trailMaterial);
						}
						mainWeaponTrail_R.Init();
					}
				}
			}
			
			Transform weapon_L = Util.FindRecursively(cachedTrasform, "Weapon_L");
			if( weapon_L != null && weapon_L.childCount > 0 && mainWeapon_L == null ) {
				mainWeapon_L = weapon_L.GetChild(0).gameObject;
				
				if( mainWeapon_L != null ) {
					mainWeapon_L.SetActive(true);
					
					weapon_L_Animator = mainWeapon_L.GetComponentInChildren<Animator>();
					if( weapon_L_Animator != null && weapon_L_Animator.runtimeAnimatorController == null ) {
						
						Destroy(weapon_L_Animator);
						weapon_L_Animator = null;
					}
					
					mainWeaponTrail_L = mainWeapon_L.GetComponentInChildren<MeleeWeaponTrail>();
					if( mainWeaponTrail_L != null ) {
						if( trailMaterial != null ) {
							mainWeaponTrail_L.SetMaterial(trailMaterial);
						}
						mainWeaponTrail_L.Init();
					}
				}
			}
			
			// Trails start switched off until StartWeaponTrail turns them on.
			EndWeaponTrail();
		}
		
		private void SetDummyObjects()
		{
			dummyObjects.Clear();
			
			// Passing true includes inactive dummies, so hidden attach points are registered too.
			Dummy[] dummies = this.GetComponentsInChildren<Dummy>(true);
			foreach( Dummy dummy in dummies ) {
				// With duplicate names the first dummy wins; later ones are logged and neither
				// initialised nor pooled.
				if( !dummyObjects.ContainsKey(dummy.name) ) {
					dummy.Init(owner);
					dummyObjects.Add(dummy.name, dummy.gameObject);
					
					// change to use pool
					Pools.AddToPool(dummy.gameObject);
				}
				else {
					Debug.LogError("already exist dummy name " + dummy.name, this);
				}
			}
		}

		/// <summary>
		/// Logs and returns null when the name is unknown.
		/// </summary>
		public GameObject GetDummyObject(string name)
		{
			GameObject dummy = null;
			if( !dummyObjects.TryGetValue(name, out dummy) ) {
				Debug.LogError("cant find dummy object " + name);
			}
			return dummy;
		}

		/// <summary>
		/// Releases tracked particles, then asks every Dummy child, inactive ones included, to
		/// clear what it holds.
		/// </summary>
		private void ClearDummyChild()
		{
			ClearManagedParticles();
			
			Dummy[] dummy_children = this.GetComponentsInChildren<Dummy>(true);
			foreach( Dummy child in dummy_children ) {
				child.ClearChild();
			}
		}
		
		protected virtual void OnNeutralIn()
		{
			ClearAll();
		}
		
		/// <summary>
		/// Shared reset before a new action: zero movement, collider back on if alive, trails off,
		/// tracked particles released, and the owner's managed actions cleared.
		/// </summary>
		public virtual void ClearAll()
		{
			Stop();
			EnableCollider();
			EndWeaponTrail();
			ClearManagedParticles();
			owner.ClearManagedActions();
		}
		
		protected virtual void Update()
		{

		}
		
		public virtual void SetCommand(Vector3 move_input, Command cmd)
		{
            
        }


		/// <summary>
		/// Expects exactly three invariant-culture floats in local space; "0,0,1.5" becomes 1.5
		/// units along the owner's forward axis in world space. Any other field count does nothing.
		/// </summary>
		private void Move(string param)
		{
			string[] split = param.Split(',');
			if( split.Length == 3 ) {
				Vector3 move_dir = Vector3.zero;
				move_dir.x = System.Convert.ToSingle(split[0], System.Globalization.CultureInfo.InvariantCulture);
				move_dir.y = System.Convert.ToSingle(split[1], System.Globalization.CultureInfo.InvariantCulture);
				move_dir.z = System.Convert.ToSingle(split[2], System.Globalization.CultureInfo.InvariantCulture);
				
				MoveTo(owner.CachedTransform.TransformDirection(move_dir));
			}
		}
		
		protected virtual void MoveTo(Vector3 move)
		{
			if( owner != null ) {
				owner.Move(move);    
			}
		}

		protected virtual void Stop()
		{
			if( owner != null ) {
				owner.Move(Vector3.zero);
			}
		}
		
		/// <summary>
		/// Only Fatal1 plays an animation; Fatal2 is logged and other parts are ignored, though
		/// ClearAll has already run.
		/// </summary>
		public virtual void StartFatal(BreakParts part)
		{
			ClearAll();
			
			switch(part) {
				case BreakParts.Fatal1:	animator.Play(startFatal1_State, 0);
				break;
				
				case BreakParts.Fatal2:
				Debug.LogError("not used", this);
				break;
			}
		}
		
		protected void ShowBrakablePart(BreakParts part_type)
		{
            if (owner != null)
            {
                owner.ShowBreakablePart(part_type);
            }
         }
			
		protected void ShowFatal1()
		{
			ShowBrakablePart(BreakParts.Fatal1);
		}

		
		/// <summary>
		/// Returns early while already in the Die state, so a repeated death does not restart the
		/// clip or clear again.
		/// </summary>
		public virtual void OnDie()
		{
			if( animator.GetCurrentAnimatorStateInfo(0).fullPathHash == die_State ) {
				return;
			}
			
			ClearAll();
			ClearDummyChild();

			animator.Play(die_State, 0);
		}
		
		public virtual void StartGroggy()
		{

		}
		
		public virtual void EndGroggy()
		{

		}
		
		public virtual void Stun()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			ClearAll();

			stun = true;
			// Normalized time 0 restarts the clip even when already stunned.
			animator.Play(stun_State, 0, 0.0f);
		}

		/// <summary>
		/// Clears the flag only; nothing here plays another state.
		/// </summary>
		public void ReleaseStun()
		{		
			stun = false;
		}
		
		/// <summary>
		/// A zero-delta update applies a pending Play or state change immediately instead of on the
		/// next frame.
		/// </summary>
		public void ForceUpdateAnimator()
		{
			animator.Update(0.0f);
		}
		
		public virtual void Part_Hold(BreakablePart breakable_part)
		{
			ClearAll();
			
			switch(breakable_part.part) {
				case BreakParts.Fatal1:	animator.Play(fatal1Hold_State, 0);
				break;
				
				case BreakParts.Fatal2:
				Debug.LogError("not used", this);
				break;
			}
		}

		public virtual void Part_Release()
		{
			
		}
		
		/// <summary>
		/// Unlike Part_Hold and StartPart_Attack, no ClearAll runs before the hit state plays.
		/// </summary>
		public virtual void Part_Hit(BreakablePart breakable_part)
		{
			switch(breakable_part.part) {
				case BreakParts.Fatal1:	animator.Play(fatal1Hit_State, 0);
				break;
				
				case BreakParts.Fatal2:
				Debug.LogError("not used", this);
				break;
			}
		}
		
		public virtual void StartPart_Attack(BreakablePart breakable_part)
		{
			ClearAll();
			
			BreakParts part_type = breakable_part.part;
			switch(part_type) {
				case BreakParts.Fatal1:
					int special_ani_index = breakable_part.GetSpecialAniIndex();
					if( special_ani_index == 0 ) {
						animator.Play(fatal1Attack_State, 0);
					}
					else {
						// Index 0 plays Fatal1_Attack; 1 to 6 map to the six special states, so an
						// index of 3 plays Special_Fatal_Attack3. An index above 6 or below 0
						// falls outside the array and throws.
						animator.Play(specialFatalAttack_State[special_ani_index - 1], 0);
					}
				break;
				
				case BreakParts.Fatal2:
				Debug.LogError("not used", this);
				break;
			}
		}
		
		public virtual void Back_Hold()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			ClearAll();

			animator.Play(backHold_State, 0);
		}

		/// <summary>
		/// Back_Hit and Back_Release play without ClearAll, keeping the state set up by Back_Hold.
		/// </summary>
		public void Back_Hit()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			animator.Play(backHit_State, 0);
		}
		
		public void Back_Release()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			animator.Play(backRelease_State, 0);
		}
		
		public void StartBack_Attack()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			ClearAll();
			
			animator.Play(backAttack_State, 0);
		}


		public void StartParry_Attack()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			PlayParticle("Parry_Success_01,ParticleDummy_Parry_01");

			// A zero hash skips the crossfade; 0.2 is a normalized transition duration, not
			// seconds.
			if( parryAttack_State != 0 ) {
				animator.CrossFade(parryAttack_State, 0.2f);
			}
		}
        
        public virtual void PlayGesture (int gesture_index)
        {
		}
        
        /// <summary>
        /// state_name is given without the layer prefix, which is added here.
        /// </summary>
        public virtual void ForceAnimation(string state_name)
        {
			ClearAll();

			animator.Play("Base Layer." + state_name, 0);
        }
        
		public virtual void Hit(Affect_Damage affect, int hit_step)
		{

		}
		
		/// <summary>
		/// False when there is no animator or layer 0 is in any state other than Neutral.
		/// </summary>
		public bool IsNeutral()
		{
			if( animator != null ) {
				if( animator.GetCurrentAnimatorStateInfo(0).fullPathHash == neutral_State ) {
					return true;
				}
			}

			return false;
		}

		private void PlayAction(string action_name)
		{
			if( owner != null ) {
				owner.PlayAction(action_name);
			}
		}
		
		private void StartBodyAction(string action_name)
		{
			if( owner != null ) {
				owner.StartBodyAction(action_name);
			}
		}
		
		private void EndBodyAction(string action_name)
		{
			if( owner != null ) {
				owner.EndBodyAction(action_name);
			}
		}
		
		protected void PlaySound(string audio_id)
		{
			if( SingletonMonoBehaviour<AudioController>.DoesInstanceExist() ) {
				AudioController.Play(audio_id, cachedTrasform.position);
			}
		}
		
		/// <summary>
		/// Plays only while the Speed parameter is below 0.1; PlayWalk needs it above 0.1, so
		/// exactly 0.1 plays neither.
		/// </summary>
		protected virtual void PlayIdle(string audio_id)
		{
			if( !owner.IsAlive ) {
				return;
			}
 
			float speed = animator.GetFloat("Speed");
			if( speed < 0.1f ) {
				PlaySound(audio_id);
			}
		}

		protected virtual void PlayWalk(string audio_id)
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			float speed = animator.GetFloat("Speed");
			if( speed > 0.1f ) {
				PlaySound(audio_id);
			}
		}

		private void PlaySuperComboParticle(string param)
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			if( !owner.IsSuperCombo() ) {
				return;
			}

			PlayParticle(param);
		}

		/// <summary>
		/// Fire-and-forget spawn: "name,dummy" or "name,dummy,true" to parent the instance to the
		/// dummy.
		/// </summary>
		private void PlayParticle(string param)
		{
			// Nothing spawns while the owner's object is inactive.
			if( !owner.gameObject.activeSelf ) {
				return;
			}
			
			string[] split = param.Split(',');
			// A single field spawns nothing.
			if( split.Length > 1 ) {
				string prefab_name = split[0];
				
				GameObject prefab = null;
				if( particlePrefabs.TryGetValue(prefab_name, out prefab) ) {
					string dummy_name = string.Empty;
					bool attach = false;
					
					// With four or more fields the dummy name stays empty, so the particle spawns
					// at the collider center.
					if( split.Length == 2 ) {
						dummy_name = split[1];
					}
					else if( split.Length == 3 ) {
						dummy_name = split[1];
						attach = System.Convert.ToBoolean(split[2]);
					}
					
					GameObject instance = CreateParticle(prefab, dummy_name, attach);
					if( instance != null ) {
						// An instance without ObjectDestructor gets one with a 3 second timeout;
						// an existing one keeps its own settings.
						ObjectDestructor destructor = instance.GetComponent<ObjectDestructor>();
						if( destructor == null ) {
							destructor = instance.gameObject.AddComponent<ObjectDestructor>();
							destructor.SetTimeout(3.0f);
						}	
					}
				}
				else {
					Debug.Log("cant find particle prefab " + prefab_name, this);
				}
			}
		}
		
		/// <summary>
		/// Same string format as PlayParticle, but the instance is kept until EndParticle or
		/// ClearManagedParticles releases it.
		/// </summary>
		private void StartParticle(string param)
		{
			string[] split = param.Split(',');
			if( split.Length > 1 ) {
				string prefab_name = split[0];
				
				GameObject prefab = null;
				
				if( particlePrefabs.TryGetValue(prefab_name, out prefab) ) {
					string dummy_name = string.Empty;
					bool attach = false;
					
					if( split.Length == 2 ) {
						dummy_name = split[1];
					}
					else if( split.Length == 3 ) {
						dummy_name = split[1];
						attach = System.Convert.ToBoolean(split[2]);
					}
					
					GameObject instance = CreateParticle(prefab, dummy_name, attach);
					if( instance != null ) {
						// 存起来, 手动destroy
						if( !managedParticles.ContainsKey(prefab_name) ) {
							managedParticles.Add(prefab_name, instance);
						}
						else {
							Debug.LogError("already exist particle name " + prefab_name);
						}
						
						// remove the auto destroy
						ObjectDestructor destructor = instance.GetComponent<ObjectDestructor>();
						// Removing an enabled auto-destroy keeps the tracked instance alive until
						// it is released by hand.
						if( destructor != null && destructor.enabled ) {
							Destroy(destructor);
						}
					}
				}
				else {
					Debug.Log("cant find particle prefab " + prefab_name, this);
				}
			}
		}
		
		/// <summary>
		/// Looks up by prefab name, removes the entry and returns the object to the pool; a stored
		/// null is logged and left in the dictionary.
		/// </summary>
		private void EndParticle(string particle_name)
		{
			GameObject particle = null;
			if( !managedParticles.TryGetValue(particle_name, out particle) ) {
				Debug.LogError("cant find particle in charge " + particle_name, this);
				return;
			}
			
			if( particle != null ) {
				managedParticles.Remove(particle_name);

				Pools.Release(particle);
				
			}
			else {
				Debug.LogError("particle is null " + particle_name, this);
			}
		}
		
		/// <summary>
		/// Resolves a position, rotation and optional parent, then spawns from the pool.
		/// </summary>
		public GameObject CreateParticle(GameObject prefab, string dummy_name = "", bool attach = false)
		{
			if( string.IsNullOrEmpty(dummy_name) ) {
				// With no dummy name the particle sits at the owner's collider bounds center with
				// the owner's rotation, parented to this transform only if attach is true.
				return CreateParticle(prefab, owner.CachedCollider.bounds.center, owner.CachedTransform.rotation, attach ? cachedTrasform : null);
			}
			else {
				GameObject dummy = null;
				if( dummyObjects.TryGetValue(dummy_name, out dummy) ) {
					// A registered dummy that is now null returns null; an unknown name instead
					// falls back to the collider center.
					if( dummy != null ) {
						return CreateParticle(prefab, dummy.transform.position, dummy.transform.rotation, attach ? dummy.transform : null);
					}
					else {
						Debug.LogError("dummy is null " + dummy_name);
					}
				}
				else {
					Debug.LogError("fail to find dummy object " + dummy_name, this);
					return CreateParticle(prefab, owner.CachedCollider.bounds.center, owner.CachedTransform.rotation, attach ? cachedTrasform : null);
				}
			}
			
			return null;
		}

		private GameObject CreateParticle(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			GameObject instance = Pools.Acquire(prefab, pos, rot, parent);
			if( instance != null ) {
				// The parent is assigned again after Acquire, so a null parent detaches a pooled
				// object that was still parented elsewhere.
				instance.transform.parent = parent;
				return instance;
			}
			else {
				Debug.LogError("fail to instance particle " + prefab.name, this);
			}
			
			return null;
		}
		
		/// <summary>
		/// Every tracked instance goes back to the pool, and the dictionary is emptied so a later
		/// StartParticle can reuse the names.
		/// </summary>
		protected void ClearManagedParticles()
		{
			foreach( KeyValuePair<string, GameObject> kv in managedParticles ) {
				Pools.Release(kv.Value.gameObject);
			}

			managedParticles.Clear();
		}
		
		/// <summary>
		/// The first field selects Right, Left or Both. Showing the right hand or both also hides
		/// the sub weapon; Left leaves it as it is.
		/// </summary>
		protected void ShowMainWeapon(string param)
		{
			string[] split = param.Split(',');
			if( split.Length > 0 ) {
				string hand = split[0];
				switch(hand) {
					case "Right":
					if( mainWeapon_R != null ) {
						mainWeapon_R.SetActive(true);
					}
					
					HideSubWeapon();                    
					break;
					
					case "Left":
					if( mainWeapon_L != null ) {
						mainWeapon_L.SetActive(true);
					}
					break;
					
					case "Both":
					if( mainWeapon_R != null ) {
						mainWeapon_R.SetActive(true);
					}
					if( mainWeapon_L != null ) {
						mainWeapon_L.SetActive(true);
					}
					
					HideSubWeapon();
					break;
					
					default:
					Debug.LogError("unknown weapon hand " + hand, this);
					break;
				}
			}
			else {
				Debug.LogError("param must be more than 1", this);
			}
		}
		
		protected void HideMainWeapon(string param)
		{
			string[] split = param.Split(',');
			if( split.Length > 0 ) {
				string hand = split[0];
				switch(hand) {
					case "Right":
					if( mainWeapon_R != null ) {
						mainWeapon_R.SetActive(false);
					}
					break;
					
					case "Left":
					if( mainWeapon_L != null ) {
						mainWeapon_L.SetActive(false);
					}
					break;
					
					case "Both":
					if( mainWeapon_R != null ) {
						mainWeapon_R.SetActive(false);
					}
					if( mainWeapon_L != null ) {
						mainWeapon_L.SetActive(false);
					}
					break;
					
					default:
					Debug.LogError("unknown weapon hand " + hand, this);
					break;
				}
			}
			else {
				Debug.LogError("param must be more than 1", this);
			}
		}
		
		/// <summary>
		/// Main weapons in both hands are hidden before the sub weapon is shown.
		/// </summary>
		protected void ShowSubWeapon()
		{
			HideMainWeapon("Both");
			
			if( subWeapon_R != null ) {
				subWeapon_R.SetActive(true);
			}
		}
		
		protected void HideSubWeapon()
		{
			if( subWeapon_R != null ) {
				subWeapon_R.SetActive(false);
			}
		}
		
		/// <summary>
		/// Sets Emit on the chosen hand's trail; a missing trail is skipped.
		/// </summary>
		private void StartWeaponTrail(string param)
		{
			string[] split = param.Split(',');
			if( split.Length > 0 ) {
				string hand = split[0];
				switch(hand) {
					case "Right":
					if( mainWeaponTrail_R != null ) {
						mainWeaponTrail_R.Emit = true;
					}
					break;
					
					case "Left":
					if( mainWeaponTrail_L != null ) {
						mainWeaponTrail_L.Emit = true;
					}
					break;
					
					case "Both":
					if( mainWeaponTrail_R != null ) {
						mainWeaponTrail_R.Emit = true;
					}
					if( mainWeaponTrail_L != null ) {
						mainWeaponTrail_L.Emit = true;
					}
					break;
					
					default:
					Debug.LogError("unknown weapon hand " + hand, this);
					break;
				}
			}
			else {
				Debug.LogError("param is more than 1", this);
			}
		}

		private void StopWeaponTrail(string param)
		{
			string[] split = param.Split(',');
			if( split.Length > 0 ) {
				string hand = split[0];
				switch(hand) {
					case "Right":
					if( mainWeaponTrail_R != null ) {
						mainWeaponTrail_R.Emit = false;
					}
					break;
					
					case "Left":
					if( mainWeaponTrail_L != null ) {
						mainWeaponTrail_L.Emit = false;
					}
					break;
					
					case "Both":
					if( mainWeaponTrail_R != null ) {
						mainWeaponTrail_R.Emit = false;
					}
					if( mainWeaponTrail_L != null ) {
						mainWeaponTrail_L.Emit = false;
					}
					break;
					
					default:
					Debug.LogError("unknown weapon hand " + hand, this);
					break;
				}
			}
			else {
				Debug.LogError("param is more than 1", this);
			}
		}
		
		/// <summary>
		/// Turns off both trails regardless of which hand started them.
		/// </summary>
		protected void EndWeaponTrail()
		{
			if( mainWeaponTrail_R != null ) {
				mainWeaponTrail_R.Emit = false;
			}
			
			if( mainWeaponTrail_L != null ) {
				mainWeaponTrail_L.Emit = false;
			}
		}
		
		//------------------------------------------------------------------------------------------

		protected void PlayWeaponAnimation(string param)
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			// Needs "animation,hand"; "Idle,Both" plays Base Layer.Idle on both weapon animators.
			// A name already starting with Base Layer. is used as is.
			string[] split = param.Split(',');
			if( split.Length > 1 ) {
				string animation_name = split[0];
				if( !animation_name.StartsWith("Base Layer.") ) {
					animation_name = "Base Layer." + split[0];
				}
				
				string hand = split[1];
				switch(hand) {
					case "Right":
					if( weapon_R_Animator != null ) {
						weapon_R_Animator.Play(animation_name, 0);
					}
					break;
					
					case "Left":
					if( weapon_L_Animator != null ) {
						weapon_L_Animator.Play(animation_name, 0);
					}
					break;
					
					case "Both":
					if( weapon_R_Animator != null ) {
						weapon_R_Animator.Play(animation_name, 0);
					}
					if( weapon_L_Animator != null ) {
						weapon_L_Animator.Play(animation_name, 0);
					}
					break;
					
					default:
					Debug.LogError("unknown weapon hand " + hand, this);
					break;
				}
			}
			else {
				Debug.LogError("param must be more than 2", this);
			}
		}
		
		public virtual void StopRage()
		{
			
		}
		
		public virtual void UsePotion()
		{
			
		}
		
		public virtual void Revive()
		{
			
		}
		
		public virtual void Pray()
		{
			
		}

		private void RecoverHP()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			owner.RecoverHP();
		}

		private void ShakeCamera(float distance)
		{
			if( !owner.IsLocal ) {
				return;
			}
			
			Util.ShakeCamera(distance);
		}
		
		/// <summary>
		/// Only the local player's character applies screen effects; the single field is an
		/// invariant-culture float.
		/// </summary>
		private void SetMotionBlur(string param)
		{
			if( !owner.IsLocal ) {
				return;
			}
			
			string[] split = param.Split(',');
			if( split.Length == 1 ) {
				float amount = System.Convert.ToSingle(split[0], System.Globalization.CultureInfo.InvariantCulture);

				if( owner != null ) {
					owner.SetMotionBlur(amount);
				}
			}
			else {
				Debug.LogError("param must be 1", this);
			}
		}

		/// <summary>
		/// Expects two invariant-culture floats, passed to ZoomInCamera in order.
		/// </summary>
		private void ZoomIn(string param)
		{
			if( !owner.IsLocal ) {
				return;
			}
			
			string[] split = param.Split(',');
			if( split.Length == 2 ) {
				float normal = System.Convert.ToSingle(split[0], System.Globalization.CultureInfo.InvariantCulture);
				float blur = System.Convert.ToSingle(split[1], System.Globalization.CultureInfo.InvariantCulture);

				owner.ZoomInCamera(normal, blur);
			}
			else {
				Debug.LogError("param must be 2", this);
			}
		}

		private void ZoomOut(string param)
		{
			if( !owner.IsLocal ) {
				return;
			}
			
			string[] split = param.Split(',');
			if( split.Length == 1 ) {
				float normal = System.Convert.ToSingle(split[0], System.Globalization.CultureInfo.InvariantCulture);
				
				owner.ZoomOutCamera(normal);
			}
			else {
				Debug.LogError("param must be 1", this);
			}
		}
		
		private void KillMySelf()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			owner.KillMySelf(DestructionType.Blast);
		}
		
		private void Summon()
		{
			if( !owner.IsAlive ) {
				return;
			}
			
			owner.Summon();
		}
		
		/// <summary>
		/// Turns the controller collider back on only for a living owner; DisableCollider applies
		/// whether alive or not.
		/// </summary>
		protected virtual void EnableCollider()
		{
			if( owner != null && owner.IsAlive ) {
				owner.SetContollerCollider(true);
			}
		}
		
		protected virtual void DisableCollider()
		{
			if( owner != null ) {
				owner.SetContollerCollider(false);
			}
		}

		public virtual bool IsEvading()
		{
			return false;
		}

		public virtual bool IsGuarding()
		{
			return false;
		}
		
		public virtual bool IsRunning()
		{
			return false;
		}
		
		/// <summary>
		/// True when layer 0 is in Explode, in hit_state itself, or in Hit3; every other case is
		/// false. While in Hit2, asking for Hit1 gives false; while in Hit3, asking for Hit1 gives
		/// true.
		/// </summary>
		protected bool IsHitting(int hit_state)
		{
			AnimatorStateInfo current    = animator.GetCurrentAnimatorStateInfo(0);
			if( current.fullPathHash == explode_State ) {
				return true;
			}
			else if( current.fullPathHash == hit_state ) {
				return true;
			}
			else if( current.fullPathHash == hit1_State ) {
				if( hit_state == hit2_State || hit_state == hit3_State ) {
					return false;
				}
			}
			else if( current.fullPathHash == hit2_State ) {
				if( hit_state == hit3_State ) {
					return false;
				}
			}
			else if( current.fullPathHash == hit3_State ) {
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Only the Back_Release state counts as untouchable here.
		/// </summary>
		public virtual bool IsUntouchable()
		{
            if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == backRelease_State)
            {
                return true;
            }
			return false;
		}
		
		/// <summary>
		/// Explode and Hit3 are the knockdown states.
		/// </summary>
		public virtual bool IsKnockdown()
		{
			AnimatorStateInfo current    = animator.GetCurrentAnimatorStateInfo(0);
			if( current.fullPathHash == explode_State || current.fullPathHash == hit3_State ) {
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns 0 when the footsteps bone was not found, which cannot be told apart from a foot
		/// at height 0.
		/// </summary>
		public float GetFootHeight()
		{
			if( bip001_Footsteps != null ) {
				return bip001_Footsteps.position.y;
			}

			return 0.0f;
		}
		
		public Transform GetBip001()
		{
			return bip001;
		}
	}
}
