/*
 * Shows a purchase and license activation dialog: a question panel offers opening a store page or
 * switching to a key panel, and the key panel checks the typed key locally before passing it to
 * Activation.Activate together with the package name and WindowsFingerprintStorage.Instance. The
 * activation callback either saves the result, flags ownership in the settings and loads the DRM
 * scene, or shows the returned status code and unlocks the input again. Awake replaces the default
 * messages with localized text. Start, which runs after Awake, reads the settings and wires every
 * button. closeMe unlocks the input, hides the box and raises the closed event.
 */
using SelbeRio.Data;
using SelbeRio.Interface.Android;
using SelbeRio.Interface.DRM;
using SelbeRio.Interface.DRM.Code.V4.Activation;
using SelbeRio.Interface.DRM.Code.V4.Fingerprint.Storage;
using SelbeRio.Interface.DRM.Code.Activation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618

namespace SelbeRio.Interface.UI
{
    public class BuyBox : InterfaceCanvasElement
    {
        /// <summary>
        /// Awake overwrites these four defaults with localized text from LanguageProvider.
        /// </summary>
        public string INVALID_KEY = "Invalid license key.";
        public string ERROR_OCCURED = "Error occurred while validating your license key. Check your internet connection and try again.";
        public string DEMO_OCCURED = "Your license key is either invalid or was used already.";
        public string PLEASE_WAIT = "Verifying your license key. Please wait...";
        public bool ShouldLoadDRMOnPurchase { get; set; } = true;

        public GameObject questionPanel;
        public GameObject codePanel;
        public GameObject errorPanel;
        public Button closeButton;
        public Button buyButton;
        public Button showActivateButton;
        public Button activateButton;
        public Button errPanelOkButton;
        public TMP_InputField codeInputField;
        public TextMeshProUGUI activateErrorText;

        public string buyBoxVersion;

        private ISettings settings;
        private Activator ActivatorInstance;

        protected override void Awake()
        {
            base.Awake();
            INVALID_KEY = LanguageProvider.currentLanguage.getText("INVALID_KEY");
            ERROR_OCCURED = LanguageProvider.currentLanguage.getText("KEY_ERROR_OCCURED");
            DEMO_OCCURED = LanguageProvider.currentLanguage.getText("KEY_DEMO_OCCURED");
            PLEASE_WAIT = LanguageProvider.currentLanguage.getText("PLEASE_WAIT");
        }

        public virtual void Start()
        {
            // Read here and used later inside the activation callback to record ownership.
            settings = SettingsFactory.Settings;

            closeButton.onClick.AddListener(closeMe);
            NormalStart();
        }

        private void NormalStart()
        {
            if (buyButton != null)
            {
                buyButton.onClick.AddListener(() =>
                {
                    Application.OpenURL("https://publisher.example/soft.php?id=" + ProductConfig.getInstance().PRODUCT_ID);
                });
            }

            showActivateButton.onClick.AddListener(() =>
            {
                questionPanel.SetActive(false);
                codePanel.SetActive(true);
                activateErrorText.text = "";
            });

            activateButton.onClick.AddListener(ActivateProduct);
            errPanelOkButton.onClick.AddListener(closeMe);

            if (codeInputField != null)
            {
                // Adds CodeField only when it is missing, so a field that already has one never
                // gets a duplicate.
                if (codeInputField.GetComponent<CodeField>() == null)
                {
                    codeInputField.gameObject.AddComponent<CodeField>();
                }
            }
        }

        protected virtual void ActivateProduct()
        {
            // Uppercasing makes the check case-insensitive; "ab12c-def34" becomes "AB12C-DEF34"
            // and then passes the character check below.
            string productCode = codeInputField.text.ToUpper();

            if (string.IsNullOrEmpty(productCode))
            {
                activateErrorText.text = LanguageProvider.currentLanguage.getText("EMPTY_KEY");
                return;
            }

            // Digits, letters and the hyphen, uppercased so they match the uppercased key.
            string keyLetters = "0123456789qwertyuiopasdfghjklzxcvbnm-";
            keyLetters = keyLetters.ToUpper();

            // Length is tested before characters, so the error suffixes differ: a 10-character key
            // gets KEY_ERROR_CODE_0, and an 11-character key containing "_" gets KEY_ERROR_CODE_1.
            if (productCode.Length != 11)
            {
                activateErrorText.text = INVALID_KEY + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_0");
                return;
            }

            foreach (char x in productCode)
            {
                if (!keyLetters.Contains(x.ToString()))
                {
                    activateErrorText.text = INVALID_KEY + LanguageProvider.currentLanguage.getText("KEY_ERROR_CODE_1");
                    return;
                }
            }

            activateErrorText.text = PLEASE_WAIT;

            var storage = WindowsFingerprintStorage.Instance;

            Activation.Activate(productCode, ProductConfig.getInstance().PACKAGE_NAME, storage, (code, result, error) =>
            {
                Debug.Log(code);
                Debug.Log(result);
                Debug.Log(error);

                if (code == ActivationStatusCode.SUCCESSFULLY_ACTIVATED)
                {
                    // On success the input stays locked while the result is saved to the
                    // configured folder, ownership is flagged and the DRM scene loads.
                    result.Save(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME);
                    settings.SetOwnershipNotify(true);
                    settings.UsedKeyToActivate = true;

                    Debug.Log("Loading: DRM");
                    DRMLoadHelper.LoadDRMScene(false);
                }
                else
                {
                    // On failure the status code is shown in parentheses and the field and button
                    // are re-enabled so the user can retry.
                    activateErrorText.text = ERROR_OCCURED + "\n( " + code + " )";
                    codeInputField.interactable = true;
                    activateButton.interactable = true;
                }
            });

            // Locks the input while activation runs; it is unlocked by the failure branch or by
            // closeMe.
            codeInputField.interactable = false;
            activateButton.interactable = false;
        }

        public override void closeMe()
        {
            // Unlocks the controls so that a box reopened after a pending or failed attempt is not
            // left disabled.
            codeInputField.interactable = true;
            activateButton.interactable = true;
            gameObject.SetActive(false);
            dispatchClosed();
        }

        /// <summary>
        /// Each time it is shown the box starts again on the question panel with the error panel
        /// hidden, and MouseEventProccessor stops capturing events.
        /// </summary>
        public override void Activate()
        {
            gameObject.SetActive(true);
            codePanel.SetActive(false);
            questionPanel.SetActive(true);
            errorPanel.SetActive(false);
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;
        }
    }
}
