/*
 * Singleton that turns the inspector-filled list of sprite packages into a two-level lookup during
 * Awake: atlas name to sprite name to Sprite. Packages that share an atlas name are merged into
 * one inner dictionary. GetSprite then resolves a pair of names and returns null when either name
 * is unknown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace SA2
{
    public class AtlasManager : SingletonMonoBehaviour<AtlasManager>
    {
        /// <summary>
        /// One atlas's sprites as set in the inspector; the lookup keys come from each sprite's own
        /// name.
        /// </summary>
        [Serializable]
        public struct SpritePackage{
            public string atlasName;
            public List<Sprite> listSprtes;
        }
        
        public List<SpritePackage> m_listSprites = new List<SpritePackage>();

        [SerializeField]
        public Dictionary<string, Dictionary<string, Sprite>> m_dicAtlas = new Dictionary<string, Dictionary<string, Sprite>>();

        protected override void Awake()
        {
            base.Awake();
            for (int i = 0; i < m_listSprites.Count; ++i)
            {
                if (!m_dicAtlas.ContainsKey(m_listSprites[i].atlasName))
                {
                    var d = new Dictionary<string, Sprite>();
                    for (int j = 0; j < m_listSprites[i].listSprtes.Count; j++)
                    {
                        var spr = m_listSprites[i].listSprtes[j];
                        // Add throws on a duplicate sprite name within a single package, unlike
                        // the merge branch below.
                        d.Add(spr.name, spr);
                    }
                    m_dicAtlas.Add(m_listSprites[i].atlasName, d);
                }
                else
                {
                    // A repeated atlas name adds only sprite names it doesn't hold yet; a
                    // duplicate is logged and the first sprite is kept.
                    var des = m_dicAtlas[m_listSprites[i].atlasName];

                    for (int j = 0; j < m_listSprites[i].listSprtes.Count; j++)
                    {
                        var spr = m_listSprites[i].listSprtes[j];
                        if (!des.ContainsKey(spr.name))
                        {
                            m_dicAtlas[m_listSprites[i].atlasName].Add(spr.name, spr);
                        }
                        else
                        {
                            Debug.LogWarning("is contains sprite name : " + spr.name);
                        }
                    }
                }

                
            }
        }

        public Sprite GetSprite(string atlasName , string spriteName){
            Dictionary<string, Sprite> ret;
            if (m_dicAtlas.TryGetValue(atlasName, out ret))
            {
                Sprite spr;
                if(ret.TryGetValue(spriteName, out spr)){
                    return spr;
                }
            }
            return null;
        }
    }
}
