/*
 * Inherits all MonsterAnimation behaviour unchanged; its only member is a constructor chaining to
 * base.
 */
namespace SA2 {
	public class ComradeAnimation : MonsterAnimation {
		public ComradeAnimation() : base() { }
	}
}
