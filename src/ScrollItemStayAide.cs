/*
 * Keeps a copy of one list row pinned to the top or bottom edge of a scroll view while the real
 * row is scrolled out of sight. Setup clones the detail panel, scrolls the content so that row i
 * is centred, stores the layout values in scrollParams and subscribes to the scroll event. Each
 * scroll event reruns the visibility check. Refresh destroys the clone and unsubscribes, and must
 * run before Setup is called again, or listeners pile up.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemStayAide
{
    public RectTransform currentDetailRect;
    bool isShown = false;
    bool isTop = false;
    ScrollParams scrollParams;

    public void Refresh(MonoBehaviour mono)
    {
        if (currentDetailRect != null)
            Object.Destroy(currentDetailRect.gameObject);
        isShown = false;
        isTop = false;

        ScrollRect scrollRect = mono.GetComponentInChildren<ScrollRect>(true);
        scrollRect.onValueChanged.RemoveListener(OnScrollChanged);
    }

    public void Setup(MonoBehaviour mono, int i, GameObject playerDetailPanel, Transform tournamentScrollContent)
    {
        currentDetailRect = GameObject.Instantiate(playerDetailPanel, tournamentScrollContent.parent).GetComponent<RectTransform>();

        ScrollRect scrollRect = mono.GetComponentInChildren<ScrollRect>(true);
        RectTransform viewport = scrollRect.GetComponent<RectTransform>();
        float preferredHeight = currentDetailRect.GetComponent<LayoutElement>() ? currentDetailRect.GetComponent<LayoutElement>().preferredHeight
            : currentDetailRect.rect.height;
        RectOffset padding = tournamentScrollContent.GetComponent<VerticalLayoutGroup>().padding;
        float spacing = tournamentScrollContent.GetComponent<VerticalLayoutGroup>().spacing;
        // Offset of the row's top inside the content, e.g. i 3, height 100, spacing 10 and top
        // padding 20 give 3*110+20 = 350.
        float posY = i * (preferredHeight + spacing) + padding.top;
        // Centres the row: with a view 600 high, 350 - 300 + 50 puts the content at y 100.
        tournamentScrollContent.localPosition = Vector3.up * (posY - (viewport.rect.height) * 0.5f + (preferredHeight * 0.5f));

        UpdateScrollParams(posY, tournamentScrollContent, viewport, preferredHeight, padding);
        UpdateScrollItemOverlay(posY, tournamentScrollContent, viewport, preferredHeight, padding);

        scrollRect.onValueChanged.AddListener(OnScrollChanged);
    }

    void UpdateScrollParams(float posY, Transform tournamentScrollContent, RectTransform rectTrans, float preferredHeight, RectOffset padding)
    {
        scrollParams.posY = posY;
        scrollParams.tournamentScrollContent = tournamentScrollContent;
        scrollParams.rectTrans = rectTrans;
        scrollParams.preferredHeight = preferredHeight;
        scrollParams.padding = padding;
    }

    void OnScrollChanged(Vector2 v2)
    {
        UpdateScrollItemOverlay(
            scrollParams.posY, 
            scrollParams.tournamentScrollContent, 
            scrollParams.rectTrans, 
            scrollParams.preferredHeight, 
            scrollParams.padding);
    }

    void UpdateScrollItemOverlay(float posY, Transform tournamentScrollContent, RectTransform rectTrans, float preferredHeight, RectOffset padding)
    {
        // Trace with posY 350, height 100 and view 600: a content y above 350 means the row's top
        // has passed the view's top. A content y below -150 makes 450 - y exceed 600, so the row's
        // bottom is past the view's bottom. Between the two, the clone is hidden.
        if (tournamentScrollContent.localPosition.y > posY)
        {
            WillShowPlayerDetail(true, true, preferredHeight, padding);
        }
        else if (-tournamentScrollContent.localPosition.y + posY + preferredHeight > rectTrans.rect.height)
        {
            WillShowPlayerDetail(true, false, preferredHeight, padding);
        }
        else
        {
            WillShowPlayerDetail(false, false);
        }
    }

    void WillShowPlayerDetail(bool willShow, bool willTop = false, float preferredHeight = 25, RectOffset padding = null)
    {
        // Returns when nothing changed, so layout is only rewritten when the row crosses an edge;
        // the hidden call passes a null padding, which is only read when showing.
        if (willShow == isShown && willTop == isTop)
            return;

        isShown = willShow;
        isTop = willTop;

        if (isShown)
        {
            currentDetailRect.gameObject.SetActive(true);
            int leftX = padding.left;
            int rightX = padding.right;
            if (isTop)
            {
                // Anchors stretch across the top edge; a width delta of -(left+right) with an x
                // offset of left insets the clone by the list's side padding.
                currentDetailRect.pivot = new Vector2(0, 1);
                currentDetailRect.anchorMin = new Vector2(0, 1);
                currentDetailRect.anchorMax = new Vector2(1, 1);
                currentDetailRect.sizeDelta = new Vector2(-(leftX + rightX), preferredHeight);
                currentDetailRect.anchoredPosition = new Vector2(leftX, 0);
            }
            else
            {
                // Same inset, anchored to the bottom edge instead.
                currentDetailRect.pivot = new Vector2(0, 0);
                currentDetailRect.anchorMin = new Vector2(0, 0);
                currentDetailRect.anchorMax = new Vector2(1, 0);
                currentDetailRect.sizeDelta = new Vector2(-(leftX + rightX), preferredHeight);
                currentDetailRect.anchoredPosition = new Vector2(leftX, 0);
            }
        }
        else
        {
            currentDetailRect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Holds Setup's values so that OnScrollChanged, which only receives the scroll position, can
    /// rerun the check.
    /// </summary>
    private struct ScrollParams
    {
        public float posY;
        public Transform tournamentScrollContent;
        public RectTransform rectTrans;
        public float preferredHeight;
        public RectOffset padding;
    }
}
