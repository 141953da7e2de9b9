// Stand-in for the UI extensions' ScrollSnap: pages of a ScrollRect's content that the scroll
// snaps to. Written from the game's calls.
namespace UnityEngine.UI.Extensions
{
    public class ScrollSnap : MonoBehaviour
    {
        public enum ScrollDirection { Horizontal, Vertical }

        public int itemsVisibleAtOnce = 1;
        public ScrollDirection direction = ScrollDirection.Horizontal;

        ScrollRect scroll => GetComponent<ScrollRect>();
        int lastPage => System.Math.Max(0, scroll.content.childCount - itemsVisibleAtOnce);

        /// <summary>Clamps the page to the content and moves the scroll there.</summary>
        public void ChangePage(int page)
        {
            var position = lastPage == 0 ? 0 : (float)System.Math.Clamp(page, 0, lastPage) / lastPage;
            if (direction == ScrollDirection.Horizontal) scroll.horizontalNormalizedPosition = position;
            else scroll.verticalNormalizedPosition = 1 - position;
        }

        /// <summary>The page nearest the scroll's position.</summary>
        public int CurrentPage()
        {
            var position = direction == ScrollDirection.Horizontal ? scroll.horizontalNormalizedPosition : 1 - scroll.verticalNormalizedPosition;
            return (int)System.Math.Round(Mathf.Clamp01(position) * lastPage);
        }
    }
}
