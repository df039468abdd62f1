/*
 * Equips a character body with item meshes and a weapon. Each item id is looked up, and its prefab
 * is loaded from a path built from the item's type and prefab name. Each part's skinned mesh is
 * moved under the body and rebound to the body's bones by matching names. The weapon template's
 * attachments are then copied onto the body bones with the same names. Destroy unloads the
 * resources at those same paths, and itemsData holds the data found by the latest Combine.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SA2{
	public class CombineCharacter {	
		private Material[] materials;
		protected List<SDataItem>	itemsData = new List<SDataItem>();
		public CombineCharacter(){

		}
		public GameObject Combine (GameObject player_body, int weapon,params int[] parts) {
			itemsData.Clear();
			SDataItem wData = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
			itemsData.Add(wData);
			GameObject skinned_mesh_template = ResourcesMgr.LoadGameObject ("Item/"+ wData.Type +'/'+ wData.Prefab);
			
			List<GameObject> part_objs_template = new List<GameObject>();
			
			// An id of 0 is skipped, as is any id with no data. An item with an empty Prefab is
			// still recorded in itemsData but loads no template.
			foreach (int id in parts){
				if(id != 0){
					SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(id,false);
					if(data != null){
						itemsData.Add(data);
						if(!string.IsNullOrEmpty(data.Prefab)){
							part_objs_template.Add (ResourcesMgr.LoadGameObject ("Item/"+ data.Type +'/'+ data.Prefab));
						}
					}
				}
			}
			List<SkinnedMeshRenderer> parts_instance = new List<SkinnedMeshRenderer>();
			CombineBone(player_body,part_objs_template.ToArray(),ref parts_instance);
			
			part_objs_template.Clear();
			part_objs_template = null;
			
			if(materials == null){
				this.materials = new Material[parts_instance.Count+1];
			}
			
			parts_instance.Clear();
			parts_instance = null;
			
			Transform skinned_mesh = skinned_mesh_template.transform;
			//deep copy child bone
			for(int i = 0, max = skinned_mesh.childCount; i < max; i++)
			{
				Transform child = skinned_mesh.GetChild(i);
				Transform same_bone = Util.FindRecursively(player_body.transform,child.name);
				Transform copy = GameObject.Instantiate(child.GetChild(0)) as Transform;
				Util.SetParent(same_bone, copy);
				copy.localScale = Vector3.one;
				copy = null;
				same_bone = null;
				child = null;
			}
			skinned_mesh = null;
			skinned_mesh_template = null;
			
			return player_body;
		}
		
		//Joins together a array of skinned_meshes into the Player's root bone.
        protected void CombineBone(GameObject player_body,GameObject[] parts,ref List<SkinnedMeshRenderer> parts_instance)
		{	
			int verticies = 0;
			int max = parts.Length;
			for(int i = 0;i < max;i ++)
			{
				GameObject parts_template = parts[i];
				GameObject part = (GameObject)GameObject.Instantiate(parts_template, Vector3.zero, Quaternion.identity);
				Transform player_body_tranform = player_body.transform;
				SkinnedMeshRenderer part_dmr = part.GetComponentInChildren<SkinnedMeshRenderer>();
				// The renderer is reparented to the body before the part instance is destroyed
				// below, so only the renderer stays on the body.
				part_dmr.transform.parent = player_body_tranform;
				part_dmr.name = parts_template.name;
				parts_instance.Add(part_dmr);
				
				List<Transform> bonelst = new List<Transform>();

				// Bones are matched by name anywhere under the body. A bone with no match is
				// logged and left out of the new bones array.
				foreach (Transform bone in part_dmr.bones)
				{
					Transform same_bone = Util.FindRecursively(player_body_tranform, bone.name);	

					if(same_bone != null){
						bonelst.Add(same_bone);
					}else{
						Debug.LogError(part + " '" + bone.name + "' "+"bone Not foud");	
					}
				}

				part_dmr.bones = bonelst.ToArray();
				// The root bone is resolved by the template root bone's name; if nothing matches,
				// it becomes null and an error is logged.
				part_dmr.rootBone = Util.FindRecursively(player_body_tranform, part_dmr.rootBone.name);
				if(part_dmr.rootBone == null)
				{
					Debug.LogError("Not found root bone");
				}
				
				verticies+= part_dmr.sharedMesh.subMeshCount;
				GameObject.DestroyImmediate(part, true);
			}
		}
		
		/// <summary>
		/// Rebuilds the same resource paths as Combine from the weapon and part ids, using the same
		/// rule for skipping items.
		/// </summary>
		public void Destroy(int weapon,params int[] parts)
		{
			SDataItem wData = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
			ResourcesMgr.UnloadObject("Item/"+ wData.Type +'/'+ wData.Prefab);
			foreach (int id in parts){
				if(id != 0){
					SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(id,false);
					if(data != null && !string.IsNullOrEmpty(data.Prefab)){
						ResourcesMgr.UnloadObject("Item/"+ data.Type +'/'+ data.Prefab);
					}
				}
			}
		}
	}
	
}
