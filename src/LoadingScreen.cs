/*
 * Builds a TextMeshPro label from LoadingScreenTextConfig on Awake and fades its alpha up from
 * zero over half a second; CleanupTweens stops that fade early.
 */
namespace SelbeRio.Interface
{
    using System.Collections;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Shows LoadingScreenTextConfig's text, fading it in. It belongs to the scene that made it, so
    /// it is gone once the next scene has loaded.
    /// </summary>
    public class LoadingScreen : MonoBehaviour, ILoadingScreen
    {
        private const float FADE_SECONDS = 0.5f;
        private TextMeshPro label;
        private Color color;

        private void Awake()
        {
            var config = LoadingScreenTextConfig.GetConfig();
            label = gameObject.AddComponent<TextMeshPro>();
            label.text = config.Text;
            label.fontSize = config.FontSize;
            label.alignment = config.GetAlignment();
            transform.position = config.Position;
            GetComponent<RectTransform>().sizeDelta = new Vector2(config.Width, config.Height);
            color = config.TextColor;
            StartCoroutine(fadeIn());
        }

        private IEnumerator fadeIn()
        {
            // Alpha scales with elapsed time: at 0.25 seconds it is half the configured alpha. The
            // loop exits once elapsed reaches 0.5, so the line after it sets the full colour.
            for (float elapsed = 0; elapsed < FADE_SECONDS; elapsed += Time.deltaTime)
            {
                label.color = new Color(color.r, color.g, color.b, color.a * elapsed / FADE_SECONDS);
                yield return null;
            }
            label.color = color;
        }

        public void CleanupTweens()
        {
            StopAllCoroutines();
        }
    }
}
