/*
 * Scroll view that snaps its vertical position to whole pixels after each regular scroll update.
 */
using UnityEngine;
using UnityEngine.UI;

public class PixelPerfectScrollRect : ScrollRect
{
    public Camera Camera;

    protected override void LateUpdate()
    {
        base.LateUpdate();
        EnsurePixelPerfectScroll();
    }

    private void EnsurePixelPerfectScroll()
    {
        var scrollableHeight = (content.rect.height - viewport.rect.height);
        var singlePixelNormalizedOffset = 1f / scrollableHeight;
        // Rounds up to a step of one content pixel: 1000 scrollable pixels give a step of 0.001,
        // so 0.4567 becomes 0.457.
        verticalNormalizedPosition = Mathf.Ceil(verticalNormalizedPosition / singlePixelNormalizedOffset) * singlePixelNormalizedOffset;
    }
}
