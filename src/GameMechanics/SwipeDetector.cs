using System;
using UI.Arrow;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GameMechanics
{
	/// <summary>
	/// Receives the player's drag on an arrow and tells its direction when the drag ends.
	/// </summary>
	public class SwipeDetector:MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private float arrowHeight;
		private Action<BaseArrow.ARROW_TYPES> onDragEnd;
		private BaseArrow.ARROW_TYPES arrowType;

		private Vector2 start, min, max;

		public void Init(float arrowHeight, Action<BaseArrow.ARROW_TYPES> onDragEnd, BaseArrow.ARROW_TYPES arrowType)
		{
			this.arrowHeight = arrowHeight;
			this.onDragEnd = onDragEnd;
			this.arrowType = arrowType;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			start = min = max = eventData.position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			var p = eventData.position;
			min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
			max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			OnDrag(eventData);
			if(onDragEnd != null)
				onDragEnd(GetDirection(eventData.position - start));
		}

		/// <summary>
		/// Shorter than half the arrow is no swipe; a curve spread over half the arrow on both axes
		/// is a circle on a circle arrow; otherwise the longer axis decides.
		/// </summary>
		private BaseArrow.ARROW_TYPES GetDirection(Vector2 drag)
		{
			float half = arrowHeight / 2;
			if(drag.magnitude < half)
				return BaseArrow.ARROW_TYPES.UNDEFINED;

			bool isCircleArrow = arrowType == BaseArrow.ARROW_TYPES.CIRCLE_UP || arrowType == BaseArrow.ARROW_TYPES.CIRCLE_DOWN;
			if(isCircleArrow && max.x - min.x >= half && max.y - min.y >= half)
				return drag.y >= 0 ? BaseArrow.ARROW_TYPES.CIRCLE_UP : BaseArrow.ARROW_TYPES.CIRCLE_DOWN;

			if(Math.Abs(drag.x) > Math.Abs(drag.y))
				return drag.x > 0 ? BaseArrow.ARROW_TYPES.RIGHT : BaseArrow.ARROW_TYPES.LEFT;

			return drag.y > 0 ? BaseArrow.ARROW_TYPES.UP : BaseArrow.ARROW_TYPES.DOWN;
		}
	}
}
