// Stand-in for UnityEngine.UI.Extensions (Unity UI Extensions): ScrollSnap pages a ScrollRect whose
// content children are the pages. ChangePage moves the scroll position to the page; CurrentPage reads
// it back from the position, so a drag counts too.

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSnap : MonoBehaviour
    {
        int page;

        ScrollRect Scroll => GetComponent<ScrollRect>();
        int Pages => Scroll != null && Scroll.content != null ? Scroll.content.childCount : 0;

        float Position
        {
            get => Scroll.horizontal || !Scroll.vertical ? Scroll.horizontalNormalizedPosition : 1f - Scroll.verticalNormalizedPosition;
            set
            {
                if (Scroll.horizontal || !Scroll.vertical) Scroll.horizontalNormalizedPosition = value;
                else Scroll.verticalNormalizedPosition = 1f - value;
            }
        }

        public void ChangePage(int page)
        {
            this.page = page;
            if (Pages > 1) Position = Mathf.Clamp01(page / (float)(Pages - 1));
        }

        public int CurrentPage() => Pages > 1 ? Mathf.RoundToInt(Mathf.Clamp01(Position) * (Pages - 1)) : page;
    }
}
