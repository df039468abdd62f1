/*
 * Takes a snapshot of the public instance fields of enabled child MonoBehaviours on the first
 * Awake or OnAcquire. On each later OnAcquire it clears the child particle systems, writes the
 * saved values back by reflection and calls each component's Start again. isInitialized guards
 * Initialize, so Load only ever runs against the monoBehaviours and saveFields that Initialize
 * filled. Components are matched to their snapshots by instance ID.
 */
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;

namespace SA2
{
	[RequireComponent( typeof( ObjectDestructor ) )]
	public class ParticleRecycle : MonoBehaviour
	{
		/// <summary>
		/// Holds the child components captured at initialization, without any ObjectDestructor. A
		/// component disabled at that moment is never snapshotted or restored.
		/// </summary>
		MonoBehaviour[] monoBehaviours;
		ParticleSystem[] particleSystems;
		bool isInitialized = false;
		/// <summary>
		/// Maps a component's instance ID to a field-name-to-value snapshot. Save fills it and Load
		/// reads it.
		/// </summary>
		Dictionary<int,Dictionary<string,object>> saveFields = new Dictionary<int, Dictionary<string, object>>();

		void Awake ()
		{
			if(!isInitialized)
			{
				Initialize();
			}
		}

		/// <summary>
		/// The first acquire only initializes, since the snapshot already holds the current state.
		/// Later acquires restore from that snapshot.
		/// </summary>
		void OnAcquire ()
		{
			if(!isInitialized)
			{
				Initialize();
			}
			else
			{
				Load();
			}
		}

		void OnRelease ()
		{

		}

		void Initialize ()
		{
			if(isInitialized) return;

			MonoBehaviour[] monos = GetComponentsInChildren<MonoBehaviour>(true);
			List<MonoBehaviour> listMono = new List<MonoBehaviour>();
			int count = monos.Length;
			for(int i = 0; i < count; i++)
			{
				var target = monos[i];
				if(target.enabled == false) continue;
				// destrctor는 체크 대상 아님.
				switch(target.GetType().Name)
				{
				case "ObjectDestructor":
					break;
				default:
					listMono.Add(target);
					break;
				}
			}
			monoBehaviours = listMono.ToArray();
			particleSystems = GetComponentsInChildren<ParticleSystem>(true);

			// Save uses Dictionary.Add, which throws if the same instance ID is added twice.
			saveFields.Clear();

			Save();

			// Runs after Save. Load's null checks skip any components or particle systems on the
			// destroyed Light_Effect object once Unity reports them as destroyed.
			SetParticleOptions();

			isInitialized = true;
		}

		void SetParticleOptions ()
		{
			if(GameCore.UseParticleLight == false)
			{
				Transform light = Util.FindRecursively(transform, "Light_Effect");
				if(light != null)
				{
					GameObject.Destroy(light.gameObject);
				}
			}
		}

		void Save ()
		{
			int count = monoBehaviours.Length;
			for(int i = 0; i < count; i++)
			{
				var mono = monoBehaviours[i];
				// This component is in monoBehaviours itself and is excluded from the snapshot.
				if(mono == this) continue;
				if(mono.enabled == false)	continue;

				Type monoType = mono.GetType();
				// Only public instance fields are captured, including inherited ones. A
				// reference-type field stores the same reference rather than a copy, so changes
				// made to that object are not undone.
				FieldInfo[] fields = monoType.GetFields(BindingFlags.Public | BindingFlags.Instance);
				Dictionary<string,object> fieldKeyValue = new Dictionary<string, object>();
				int count2 = fields.Length;
				for(int j = 0; j < count2; j++)
				{
					var field = fields[j];
					// A name that appears twice, for example a base field hidden by a derived
					// field declared with new, keeps its first value and logs an error.
					if(fieldKeyValue.ContainsKey(field.Name) == false)
					{
						fieldKeyValue.Add(field.Name, field.GetValue(mono));
					}
					else
					{
						Debug.LogError("already exist key " + field.Name, this);
					}
				}
				saveFields.Add(mono.GetInstanceID(), fieldKeyValue);
			}
		}

		void Load ()
		{
			// clear particle system.
			foreach(var p in particleSystems)
			{
				// The null check skips particle systems destroyed since initialization.
				// Clear(true) also clears their child systems.
				if(p != null)
					p.Clear(true);
			}

			int count = monoBehaviours.Length;
			for(int i = 0; i < count; i++)
			{
				var mono = monoBehaviours[i];
				if(mono == null) continue;
				if(mono == this) continue;
				// A component that is disabled now is left untouched, even if it has a snapshot.
				if(mono.enabled == false)	continue;

				int id = mono.GetInstanceID();
				Dictionary<string,object> fieldKeyValue = null;
				if(saveFields.TryGetValue(id, out fieldKeyValue))
				{
					Type monoType = mono.GetType();
					FieldInfo[] fields = monoType.GetFields(BindingFlags.Public | BindingFlags.Instance);
					int count2 = fields.Length;
					for(int j = 0; j < count2; j++)
					{
						FieldInfo field = fields[j];
						object value = null;
						if(fieldKeyValue.TryGetValue(field.Name, out value))
						{
							field.SetValue(mono, value);
						}
						else
						{
							Debug.LogError("fail to find field " + field.Name, this);
						}
					}

					// Start is looked up at any visibility and called again so the component
					// re-runs its setup with the restored values.
					MethodInfo method = monoType.GetMethod("Start", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					if(method != null)
					{
						monoType.InvokeMember("Start", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, mono, null);
					}
				}
				else
				{
					Debug.LogError("fail to find monobehaviour " + mono.GetType().ToString(), this);
				}
			}
		}
	}
}
