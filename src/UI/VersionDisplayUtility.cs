/*
 * Builds at runtime a canvas drawn by NorviTec.Instance.attachedCamera and a TextMeshPro label
 * that shows "v" plus Application.version in the corner chosen by versionDisplayAlignment in
 * ProductConfig. Each call creates new objects. If the font asset is not found in Resources, an
 * error is logged and the method returns before any text is set.
 */
using SelbeRio.Common;
using SelbeRio.Data;
using TMPro;
using UnityEngine;

namespace SelbeRio.Interface.UI
{
    public static class VersionDisplayUtility
    {
        public static void ShowAppVersion()
        {
            var canvasObject = new GameObject("VersionCanvas");
            Canvas canvas = canvasObject.AddComponent<Canvas>();
            
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = NorviTec.Instance.attachedCamera;
            
            // Uses the last entry of SortingLayer.layers together with order 9999 so the label
            // draws above the other canvases on that layer.
            canvas.sortingLayerName = SortingLayer.layers[SortingLayer.layers.Length-1].name;
            canvas.sortingOrder = 9999;

            var textObject = new GameObject("VersionText");
            TextMeshProUGUI tmp = textObject.AddComponent<TextMeshProUGUI>();
            
            // Load a default font and material
            var font = Resources.Load<TMP_FontAsset>("Fonts & Materials/LiberationSans SDF");
            if (font == null)
            {
                Debug.LogError("Font asset not found!");
                return;
            }
            tmp.font = font;
            tmp.fontSize = 20;
            tmp.outlineWidth = 0.24f;
            tmp.raycastTarget = false;

            // This switch and the anchor switch below use the same cases, and both fall back to
            // top right for any other value.
            tmp.alignment = ProductConfig.getInstance().versionDisplayAlignment switch
            {
                VersionDisplayAlignment.TopLeft => TextAlignmentOptions.TopLeft,
                VersionDisplayAlignment.TopRight => TextAlignmentOptions.TopRight,
                VersionDisplayAlignment.BottomLeft => TextAlignmentOptions.BottomLeft,
                VersionDisplayAlignment.BottomRight => TextAlignmentOptions.BottomRight,
                _ => TextAlignmentOptions.TopRight
            };

            Vector2 anchor = ProductConfig.getInstance().versionDisplayAlignment switch
            {
                VersionDisplayAlignment.TopLeft => new Vector2(0, 1),
                VersionDisplayAlignment.TopRight => new Vector2(1, 1),
                VersionDisplayAlignment.BottomLeft => new Vector2(0, 0),
                VersionDisplayAlignment.BottomRight => new Vector2(1, 0),
                _ => new Vector2(1, 1)
            };

            // The outline material is optional; without it the font's default material stays in
            // use.
            var outlineMaterial = Resources.Load<Material>("Fonts & Materials/LiberationSans SDF - Outline");
            if (outlineMaterial != null)
            {
                tmp.fontMaterial = outlineMaterial;
            }

            tmp.text = "v" + Application.version;

            RectTransform rectTransform = tmp.GetComponent<RectTransform>();
            rectTransform.SetParent(canvas.transform, false);
            // With anchors and pivot on the same corner and anchoredPosition at zero, the label's
            // corner sits exactly on the canvas corner; BottomLeft puts both at (0, 0).
            rectTransform.anchorMax = rectTransform.anchorMin = rectTransform.pivot = anchor;

            rectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
