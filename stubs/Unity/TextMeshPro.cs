// Stand-in for TextMeshPro: not the package, only what the scripts call. Text is laid out as one
// line, one unit a character, from the rect's left edge; <link="ID"> tags mark links.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight
    }

    public class TMP_FontAsset : Object
    {
    }

    public struct TMP_LinkInfo
    {
        internal string id;
        internal int first, length;
        public string GetLinkID() => id;
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text;
        public TMP_FontAsset font;
        public Material fontMaterial;
        public float fontSize, outlineWidth;
        public bool raycastTarget = true;
        public TextAlignmentOptions alignment;
        public Color color = Color.white;

        public TMP_TextInfo textInfo
        {
            get
            {
                var links = new List<TMP_LinkInfo>();
                int visible = 0;
                for (int i = 0; i < (text ?? "").Length; i++)
                {
                    int end = text.IndexOf('>', i);
                    if (text[i] != '<' || end < 0)
                    {
                        visible++;
                        continue;
                    }
                    var tag = text.Substring(i + 1, end - i - 1);
                    i = end;
                    if (tag.StartsWith("link="))
                        links.Add(new TMP_LinkInfo { id = tag.Substring(5).Trim('"'), first = visible });
                    else if (tag == "/link" && links.Count > 0)
                    {
                        var link = links[links.Count - 1];
                        link.length = visible - link.first;
                        links[links.Count - 1] = link;
                    }
                }
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        public string text = "";
        public int characterLimit;
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The index in textInfo.linkInfo of the link under the position, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var rect = (RectTransform)text.transform;
            if (!rect.Contains(position))
                return -1;
            // The camera argument is ignored and the position is read directly in the rect's
            // coordinates; TextMeshPro converts a screen point through the camera.
            int character = (int)System.Math.Floor(position.x - (rect.position.x - rect.sizeDelta.x * rect.pivot.x));
            var links = text.textInfo.linkInfo;
            for (int i = 0; i < links.Length; i++)
                if (character >= links[i].first && character < links[i].first + links[i].length)
                    return i;
            return -1;
        }
    }
}
