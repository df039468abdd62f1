/*
 * Defines InControl movement input: four directional actions combined into a two-axis Move, plus a
 * factory that binds WASD and the left stick and sets the rules for rebinding at runtime.
 */
using UnityEngine;
using InControl;

namespace SA2
{
	public class PlayerActions : PlayerActionSet
	{
		public PlayerAction Left;
		public PlayerAction Right;
		public PlayerAction Up;
		public PlayerAction Down;

		public PlayerTwoAxisAction Move;

		public PlayerActions()
		{
			Left = CreatePlayerAction( "Move Left" );
			Right = CreatePlayerAction( "Move Right" );
			Up = CreatePlayerAction( "Move Up" );
			Down = CreatePlayerAction( "Move Down" );

			// Each axis takes its negative action first, so Left and Right give X and Down and Up
			// give Y.
			Move = CreateTwoAxisPlayerAction( Left, Right, Down, Up );
		}

		public static PlayerActions CreateWithDefaultBindings()
		{
			var playerActions = new PlayerActions();

			playerActions.Up.AddDefaultBinding( Key.W );
			playerActions.Down.AddDefaultBinding( Key.S );
			playerActions.Left.AddDefaultBinding( Key.A );
			playerActions.Right.AddDefaultBinding( Key.D );

			playerActions.Left.AddDefaultBinding( InputControlType.LeftStickLeft );
			playerActions.Right.AddDefaultBinding( InputControlType.LeftStickRight );
			playerActions.Up.AddDefaultBinding( InputControlType.LeftStickUp );
			playerActions.Down.AddDefaultBinding( InputControlType.LeftStickDown );

			// Listen options allow bindings to include modifier keys (alt, ctrl, shift, cmd),
			// mouse buttons, or keys not bound to any action, but simply part of a combo.
			playerActions.ListenOptions.IncludeUnknownControllers = true;
			// Each action can hold at most four bindings.
			playerActions.ListenOptions.MaxAllowedBindings = 4;
			
			playerActions.ListenOptions.OnBindingFound = ( action, binding ) => {
				// Pressing Escape while listening cancels the rebind, and returning false keeps
				// Escape from being bound.
				if (binding == new KeyBindingSource( Key.Escape ))
				{
					action.StopListeningForBinding();
					return false;
				}
				return true;
			};
			
			playerActions.ListenOptions.OnBindingAdded += ( action, binding ) => {
				Debug.Log( "Binding added... " + binding.DeviceName + ": " + binding.Name );
			};
			
			playerActions.ListenOptions.OnBindingRejected += ( action, binding, reason ) => {
				Debug.Log( "Binding rejected... " + reason );
			};

			return playerActions;
		}
	}
}
