/*
 * Holds the product's identity and display options, loaded on the first getInstance call and
 * shared after that.
 */
using UnityEngine;

namespace SelbeRio.Data
{
    public enum VersionDisplayAlignment
    {
        TopLeft, TopRight, BottomLeft, BottomRight
    }

    /// <summary>
    /// The product's identity and options, read once from the JSON resource "ProductConfig".
    /// </summary>
    public class ProductConfig
    {
        private static ProductConfig instance;

        public string PACKAGE_NAME;
        public string PRODUCT_ID;
        public string SAVEFILE_FOLDER_NAME;
        public string SETTINGS_FILE_NAME;
        public bool showVersionText;
        public VersionDisplayAlignment versionDisplayAlignment;

        public static ProductConfig getInstance()
        {
            if (instance == null)
                instance = JsonUtility.FromJson<ProductConfig>(Resources.Load<TextAsset>("ProductConfig").text);

            return instance;
        }
    }
}
