/*
 * Shows a short text popup and then returns it to the pool. Each Init overload fills the label and
 * schedules Destroy, which moves the object up one parent and releases it through Pools.
 */
using UnityEngine;

namespace SA2
{
	public class PlayTossInfo : MonoBehaviour
	{
		public UILabel m_labelTossInfo;
		
		public void Init(SDataItem item, int count)
		{
			string text = Util.AppendString( Util.LocalizedNameString( item.Localize ), 
				" (", count.ToString(), ")");
			
			m_labelTossInfo.text = text;
			
			// Empties the shared Util.sb builder so its next user starts from an empty buffer.
			Util.sb.Remove( 0, Util.sb.Length );
			
			Invoke("Destroy", 2f);
		}
		
		public void Init(string key, float time, Color color, LocalizeType type)
		{
			switch(type)
			{
			case LocalizeType.Name: 
				string name = Util.LocalizedNameString( key );
				// ColorMarkup(color) is the format string and the localized text fills it.
				m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup( color ), name ).ToString();
				Util.sb.Remove( 0, Util.sb.Length );
				break;
				
			case LocalizeType.Contents: 
				string content = Util.LocalizedContentsString( key );
				m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup( color ), content ).ToString();
				Util.sb.Remove( 0, Util.sb.Length );
				break;
				
			case LocalizeType.ToolTip: 
				string tooltip = Util.LocalizedTooltipString( key );
				m_labelTossInfo.text = Util.sb.AppendFormat( Util.ColorMarkup( color ), tooltip ).ToString();
				Util.sb.Remove( 0, Util.sb.Length );
				break;
			}
			
			// For a LocalizeType without a case the label keeps its old text, but Destroy is still
			// scheduled.
			Invoke("Destroy", time);
		}
		
		public void Destroy()
		{
			// Cancels the pending timed Destroy when Destroy is called directly.
			CancelInvoke();
			
			transform.parent = transform.parent.parent; // parent 제거
			
			Pools.Release( gameObject );
		}
	}
}
