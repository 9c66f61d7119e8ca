/*
 * Loads the loading-screen text settings from a JSON text resource, or builds hard-coded defaults
 * when that resource is absent. The alignment arrives as a string and is converted once, during
 * loading, into a TextMeshPro enum that callers read through GetAlignment.
 */
namespace SelbeRio.Interface
{
	using System;
	using UnityEngine;

	public class LoadingScreenTextConfig
	{
		public string Text;
		public Vector3 Position;
		public int FontSize;
		public float Width;
		public float Height;
		public Color TextColor;
		public int SortingOrder;
		/// <summary>
		/// Private and not serialized by JsonUtility, so GetConfig is the only place that sets it,
		/// and it always sets it from TextAlignment.
		/// </summary>
		private TMPro.TextAlignmentOptions _alignment;
		public string TextAlignment;

		private LoadingScreenTextConfig()
		{
		}

		public TMPro.TextAlignmentOptions GetAlignment()
		{
			return _alignment;
		}

		public static LoadingScreenTextConfig GetConfig()
		{
			TextAsset resourceFile = Resources.Load<TextAsset>("loadingScreenTextConfig");
			if (resourceFile != null)
			{
				LoadingScreenTextConfig conf = JsonUtility.FromJson<LoadingScreenTextConfig>(resourceFile.text);
				// Enum.TryParse is case-sensitive here. A missing, misspelled or empty value falls
				// back to Center, and the string is rewritten to match.
				if (Enum.TryParse<TMPro.TextAlignmentOptions>(conf.TextAlignment, out var alignment))
				{
					conf._alignment = alignment;
				}
				else
				{
					conf._alignment = TMPro.TextAlignmentOptions.Center;
					conf.TextAlignment = "Center";
					Debug.LogWarning("Invalid TextAlignment value, defaulting to Center");
				}
				return conf;
			}

			LoadingScreenTextConfig c = new LoadingScreenTextConfig()
			{
				Text = "Vă rugăm să așteptați!\nSe verifică fișierele...",
				FontSize = 11,
				Position = new Vector3(0, -3.5f, 0),
				Width = 16,
				Height = 2.5f,
				SortingOrder = 5,
				TextColor = Color.white,
				_alignment = TMPro.TextAlignmentOptions.Center,
				TextAlignment = "Center"
			};
			Debug.Log(JsonUtility.ToJson(c));
			return c;
		}
	}
}
