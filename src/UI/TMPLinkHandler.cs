/*
 * Opens URL when a click on the attached TextMeshPro text hits a link whose ID starts with LinkID.
 * The click position is hit-tested by TMP_TextUtilities.FindIntersectingLink using
 * NorviTec.Instance.attachedCamera; a click outside every link, or on a link with another ID, does
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using SelbeRio.Common;

namespace SelbeRio.Interface.UI
{
    [RequireComponent(typeof(TMP_Text))]
    public class TMPLinkHandler : MonoBehaviour, IPointerClickHandler
    {
        private TMP_Text _tmpTextBox;
        public string LinkID = "SUPPORT_LINK_ID";
        public string URL = "https://publisher.example/index.php?page=support#1";

        void Awake()
        {
            _tmpTextBox = GetComponent<TMP_Text>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Vector3 mousePosition = new Vector3(
                eventData.position.x,
                eventData.position.y,
                0
            );

            int linkIndex = TMP_TextUtilities.FindIntersectingLink(_tmpTextBox, mousePosition, NorviTec.Instance.attachedCamera);

            if (linkIndex == -1)
            {
                return;
            }

            TMP_LinkInfo linkInfo = _tmpTextBox.textInfo.linkInfo[linkIndex];

            // A prefix match, so links with IDs such as "SUPPORT_LINK_ID_2" also open URL.
            if (linkInfo.GetLinkID().StartsWith(LinkID))
            {
                Application.OpenURL(URL);
                return;
            }
        }
    }
}
