/*
 * PlayMaker action that finds the UITexture on the target object and replaces its main texture
 * with one loaded through ResourcesMgr. The load path is texName placed after a fixed folder
 * prefix. A missing object or component logs a warning and finishes, while everyFrame keeps
 * reloading the texture on each update.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SA2;



namespace HutongGames.PlayMaker.Actions
{
	
	
	[ActionCategory("NGUI")]
	[Tooltip("Sets the name of a Ngui Texture")]
	public class NguiTexSetName : FsmStateAction {
		
		[RequiredField]
		[CheckForComponent(typeof(UITexture))]
		[Tooltip("The GameObject on which there is a UITexture")]
		public FsmOwnerDefault gameObject;
		
		
		[Tooltip("The name")]
		public FsmString texName;
		
		[Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
		public  bool everyFrame;
		
		
		
		private UITexture _tex;
		
		public override void Reset()
		{
			gameObject = null;
			texName = null;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(go==null)
			{
				LogWarning("no gameObject");
				Finish();
				return;
			}
			
			
			_tex = go.GetComponent<UITexture>();
			
			if(_tex==null){
				LogWarning("no UITexture");
				Finish();
				return;
			}
			
			SetName();
			
			if (!everyFrame)
			{
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			SetName();
		}
		
		
		
		
		void SetName(){
			// The path is the fixed "UI/Textures/" prefix with the texture name joined after it.
			string path= Util.AppendString(new object[] { "UI/Textures/", texName });
			Texture tex  = ResourcesMgr.LoadTexture(path);
			_tex.mainTexture = tex;
			
		}
		
		
	}
}
