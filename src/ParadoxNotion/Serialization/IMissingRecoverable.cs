using ParadoxNotion.Serialization;

namespace ParadoxNotion.Serialization
{
	///<summary>A common interface for missing types containers to be recovored (to a degree atleast)</summary>
	public interface IMissingRecoverable
	{
		/// <summary>
		/// Holds the type name that could not be resolved.
		/// </summary>
		string missingType {get;set;}
		string recoveryState {get;set;}
	}
}
