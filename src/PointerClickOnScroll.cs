/*
 * Opens the link ID of whichever TextMeshPro link is clicked, as a URL.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerClickOnScroll : MonoBehaviour, IPointerClickHandler
{
	public TMP_Text ContentText;

	public void OnPointerClick(PointerEventData eventData)
	{		
		// A result of -1 means the click hit no link, so nothing opens.
		int linkIndex = TMP_TextUtilities.FindIntersectingLink(ContentText, eventData.position, null);

		if (linkIndex != -1)
		{
			TMP_LinkInfo linkInfo = ContentText.textInfo.linkInfo[linkIndex];		
			Application.OpenURL(linkInfo.GetLinkID());
		}
	}
}
