/*
 * Flashes a character's meshes when hit by driving each material's emission colour. Init records
 * the base emission of every valid mesh or skinned renderer, OnDamage restarts a timer, and Update
 * fades from blinkColor at four times intensity back to the recorded colour until the timer runs
 * out.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2
{
	public class BlinkOnDamage : MonoBehaviour
	{
		Dictionary<Renderer, Color> blinkMaterials;

		float curBlinkTime;
		public float blinkTime = 0.2f;
		public Color blinkColor = Color.yellow;
		float blinkIntensity = 4.0f;

		public void Init()
		{
			blinkMaterials = new Dictionary<Renderer, Color>();

			Renderer[] rs = GetComponentsInChildren<Renderer>();
			for( int i = 0, max = rs.Length; i < max; i++ )
			{
				Renderer r = rs[i];

				if( Util.IsValidRenderer(r) == false )
					continue;

				if( r is MeshRenderer || r is SkinnedMeshRenderer )
				{
					// Reading material gives this renderer its own material instance, so the
					// emission changes do not affect shared materials.
					r.material.EnableKeyword("_EMISSION");
					if( r.material.HasProperty("_EmissionColor") == false )
					{
						r.material.SetColor("_EmissionColor", Color.black);
					}

					Color c = r.material.GetColor("_EmissionColor");
					blinkMaterials.Add(r, c);
				}
			}
		}

		public void Reset()
		{
			foreach( KeyValuePair<Renderer, Color> pair in blinkMaterials )
			{
				SetBlink(pair.Key, 1.0f, pair.Value);
			}

			curBlinkTime = 0.0f;
		}

		void Update()
		{
			if( blinkMaterials == null )
				return;

			if( curBlinkTime > 0.0f )
			{
				float intensity = 1.0f;
				Color color = Color.white;

				curBlinkTime -= Time.deltaTime;
				if( curBlinkTime > 0.0f )
				{
					foreach( KeyValuePair<Renderer, Color> pair in blinkMaterials )
					{
						// Both blends run from full flash at the start to the base colour at the
						// end. With blinkTime 0.2 and 0.15 left, t is 0.25, which gives intensity
						// 3.25 and a colour a quarter of the way to the base.
						intensity = Mathf.Lerp(blinkIntensity, 1.0f, 1.0f - (curBlinkTime / blinkTime));
						color = Color.Lerp(blinkColor, pair.Value, 1.0f - (curBlinkTime / blinkTime));

						SetBlink(pair.Key, intensity, color);
					}
				}
				else
				{
					// Once the timer crosses zero, the recorded colours are written back exactly
					// instead of being left at the last blended value.
					ClearBlink();
				}
			}
		}

		void ClearBlink()
		{
			if( blinkMaterials == null )
				return;

			foreach( KeyValuePair<Renderer, Color> pair in blinkMaterials )
			{
				SetBlink(pair.Key, 1.0f, pair.Value);
			}
			curBlinkTime = 0.0f;
		}

		void SetBlink(Renderer r, float intensity, Color color)
		{
			if( r == null || r.enabled == false )
				return;

			if( r.enabled && r.material != null )
			{
				r.material.EnableKeyword("_EMISSION");
				r.material.SetColor("_EmissionColor", color * intensity);
			}
		}
		
		public void OnDamage()
		{
			if( blinkMaterials == null )
				return;

			curBlinkTime = blinkTime;
		}
	}
}
