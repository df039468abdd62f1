/*
 * Fills a single value label. Zero shows as "-", and compared values are coloured yellow when
 * higher, red when lower and white when equal.
 */
using UnityEngine;

namespace SA2
{
	public class UICom_InfoAbilitySimple : MonoBehaviour
	{
		public UILabel m_labelName;
		public UILabel m_labelValue;
		
		public void SetValue(int value)
		{
			if( value == 0 )
			{
				m_labelValue.text = "-";	
			}
			else
			{
				m_labelValue.text = value.ToString();
			}
		}
		
		public void SetValuePer(int value)
		{
			if( value == 0 )
			{
				m_labelValue.text = "-";	
			}
			else
			{
				m_labelValue.text = Util.AppendString( Util.ReviseFloatError(value, 2), '%' );
			}
		}
		
		/// <summary>
		/// Only both values being zero gives "-". A value of 0 against 5 shows a red "0", and 7
		/// against 5 shows a yellow "7".
		/// </summary>
		public void SetValue(int value, int compare)
		{
			if( value == 0 && compare == 0 )
			{
				m_labelValue.text = "-";	
				return;
			}
			
			Color color = Color.white;
			
			// Equal values keep the white colour.
			if( value == compare )
			{}
			else if( value > compare )
			{
				color = Util.yellowColor;	
			}
			else if( value < compare )
			{
				color = Util.redColor;	
			}
						
			m_labelValue.text = Util.ColorMarkup( color, value.ToString() );
		}
		
		public void SetValuePer(int value, int compare)
		{
			if( value == 0 && compare == 0 )
			{
				m_labelValue.text = "-";	
				return;
			}
			
			Color color = Color.white;
			
			if( value == compare )
			{}
			else if( value > compare )
			{
				color = Util.yellowColor;	
			}
			else if( value < compare )
			{
				color = Util.redColor;	
			}
						
			// Uses the same colour rules, with the value formatted to two places by
			// ReviseFloatError and followed by '%'.
			m_labelValue.text = Util.ColorMarkup
				( color, Util.AppendString( Util.ReviseFloatError(value, 2), '%' ) );
		}
	}
}
