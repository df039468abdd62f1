/*
 * Dissolves a dead character's meshes and then restores them. Init records each valid mesh or
 * skinned renderer's material array. StartDecay schedules Play after delay, and Play swaps in
 * per-slot copies of dissolveMaterial that carry over the originals' colour, textures and surface
 * values, then runs DissolveHelper.CurveDissolve over all of them. When the coroutine finishes,
 * End puts the recorded materials back and reports to the owner through EndDecay. The dissolving
 * flag gates each restore.
 */
using UnityEngine;
using System.Collections.Generic;
using BeautifulDissolves;

namespace SA2
{
	public class DecayOnDie : MonoBehaviour
	{
		public Material dissolveMaterial;

		public AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

		public float time = 4.0f;
		public float speed = 1.0f;
		public float delay = 0.0f;

		[Range(0f, 1f)]
		public float startPercent = 0f;

		Dictionary<Renderer, Material[]> originals;
		bool dissolving = false;

		MoveController owner = null;

		public void Init(MoveController move_controller)
		{
			owner = move_controller;

			originals = new Dictionary<Renderer, Material[]>();

			Renderer[] rs = GetComponentsInChildren<Renderer>();
			for( int i = 0, max = rs.Length; i < max; i++ )
			{
				Renderer r = rs[i];
				if( Util.IsValidRenderer(r) == false )
					continue;

				if( r is MeshRenderer || r is SkinnedMeshRenderer )
					originals.Add(r, r.materials);
			}

			dissolving = false;
		}

		public void Reset()
		{
			ResetToOriginals();
		}

		void ResetToOriginals()
		{
			// There is nothing to undo unless Play has swapped materials, so after the first
			// restore, further Reset, End and OnDestroy calls do nothing here.
			if( dissolving == false )
				return;

			foreach( KeyValuePair<Renderer, Material[]> pair in originals )
			{
				Renderer renderer = pair.Key;

				Material[] materials = pair.Value;

				int count = materials.Length;
				for( int i = 0; i < count; i++ )
				{
					// Destroys the dissolve copies currently on the renderer, one per recorded
					// slot, before the recorded array is reassigned.
					Object.Destroy(renderer.materials[i]);
				}

				renderer.materials = materials;
			}

			dissolving = false;
		}

		void OnDestroy()
		{
			// Drops a Play that StartDecay scheduled but that has not run yet.
			CancelInvoke();

			dissolveMaterial = null;

			ResetToOriginals();

			if( originals != null )
				originals.Clear();
		}

		public void StartDecay()
		{
			// Play runs by name after delay seconds, and each call schedules another run.
			Invoke("Play", delay);
		}

		void Play()
		{
			// With no dissolve material, nothing is swapped and End is never reached, so
			// owner.EndDecay is not called from this path.
			if( dissolveMaterial == null )
				return;

			List<Material> mats = new List<Material>();

			foreach( KeyValuePair<Renderer, Material[]> pair in originals )
			{
				Renderer renderer = pair.Key;

				Material[] originalMaterials = pair.Value;

				Material[] materials = new Material[originalMaterials.Length];

				for( int i = 0; i < originalMaterials.Length; i++ )
				{
					Material mat = new Material(dissolveMaterial);
				
					if( mat != null )
					{
						mat.color = originalMaterials[i].color;
						mat.EnableKeyword("_EMISSION");

						if( originalMaterials[i].IsKeywordEnabled("_METALLICGLOSSMAP") )
						{
							mat.EnableKeyword("_METALLICGLOSSMAP");
							mat.SetTexture("_MetallicGlossMap", originalMaterials[i].GetTexture("_MetallicGlossMap") );
						}

						if( originalMaterials[i].IsKeywordEnabled("_NORMALMAP") )
						{
							mat.EnableKeyword("_NORMALMAP");
							mat.SetTexture("_BumpMap", originalMaterials[i].GetTexture("_BumpMap"));
							mat.SetTextureOffset("_BumpMap", originalMaterials[i].GetTextureOffset("_BumpMap"));
							mat.SetTextureScale("_BumpMap", originalMaterials[i].GetTextureScale("_BumpMap"));
						}

						mat.SetTexture("_MainTex", originalMaterials[i].GetTexture("_MainTex"));
						mat.SetTextureOffset("_MainTex", originalMaterials[i].GetTextureOffset("_MainTex"));
						mat.SetTextureScale("_MainTex", originalMaterials[i].GetTextureScale("_MainTex"));

						mat.SetTexture("_EmissionMap", originalMaterials[i].GetTexture("_EmissionMap"));

						mat.SetFloat("_BumpScale", originalMaterials[i].GetFloat("_BumpScale"));
						mat.SetFloat("_Glossiness", originalMaterials[i].GetFloat("_Glossiness"));
						mat.SetFloat("_Metallic", originalMaterials[i].GetFloat("_Metallic"));
						mat.SetFloat("_Cutoff", originalMaterials[i].GetFloat("_Cutoff"));

						mat.SetColor("_EmissionColor", originalMaterials[i].GetColor("_EmissionColor"));

						materials[i] = mat;
					}
				}

				renderer.materials = materials;

				mats.AddRange(materials);
			}

			dissolving = true;

			// All copies are animated together along curve, starting from startPercent, and the
			// completion callback runs End.
			StartCoroutine( DissolveHelper.CurveDissolve(mats.ToArray(), curve, time, startPercent, speed, delegate()
			{ 
				End();
			} ) );
		}

        void End()
        {
			if( dissolving == false )
				return;

			ResetToOriginals();

			if( owner != null )
				owner.EndDecay();
        }
	}
}
