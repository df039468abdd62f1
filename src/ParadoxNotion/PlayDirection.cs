namespace ParadoxNotion
{
	///<summary>Play directions</summary>
	public enum PlayDirections
	{
		/// <summary>
		/// Toggle flips the current direction.
		/// </summary>
		Forward,
		Backward,
		Toggle
	}
}
namespace ParadoxNotion
{
	///<summary>Press types.</summary>
	public enum PressTypes
	{
		Down,
		Up,
		Pressed
	}
}
namespace ParadoxNotion
{
	///<summary>Trigger types for collision or 2D collision events.</summary>
	public enum TriggerTypes
	{
		TriggerEnter,
		TriggerExit,
		TriggerStay
	}
}
