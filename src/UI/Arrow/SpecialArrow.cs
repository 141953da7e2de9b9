/*
 * This Init passes the special flag, so kiss images keep their authored size.
 */
namespace UI.Arrow {
	public class SpecialArrow:BaseArrow {

		public void Init(ARROW_TYPES arrowType) {
			base.Init(arrowType,true);
        }
    }
}
