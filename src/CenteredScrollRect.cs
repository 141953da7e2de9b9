/*
 * Sets the vertical scroll position from the item's anchored y, its sibling share of the content
 * and the viewport's min anchor, divided by 1000, inverted and clamped to 0–1.
 */
using UI.Menu;
using UnityEngine;
using UnityEngine.UI;

public class CenteredScrollRect:MonoBehaviour {
    [SerializeField] private ScrollRect scroll;
    [SerializeField] private RectTransform scrollTransform;

    public void CenterToItem(RectTransform obj) {
        float pos = scrollTransform.anchorMin.y;
        pos -= obj.anchoredPosition.y;
        pos += (float)obj.transform.GetSiblingIndex() / scroll.content.transform.childCount;
        pos /= 1000;
        pos = Mathf.Clamp01(1 - pos);

        scroll.verticalNormalizedPosition = pos;

    }
}
