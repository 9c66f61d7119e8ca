namespace SelbeRio.Interface
{
    using System;
    using System.Threading.Tasks;
    using PublisherServices;
    using SelbeRio.Data;
    using SelbeRio.Interface.Data;
    using SelbeRio.Interface.UI;
    using UnityEngine;

    /// <summary>
    /// Asks the update service for the product's newest version and, when it is newer than this
    /// build, offers its download page in the menu's message box. NO stops the question for later
    /// starts.
    /// </summary>
    public class StandaloneUpdater : MonoBehaviour
    {
        public async void CheckForUpdates(GameObject closeButton)
        {
            var settings = SaveDataManager.getInstance();
            if (!settings.promptForUpdate)
                return;

            string productId = ProductConfig.getInstance().PRODUCT_ID;
            // Asked on a background thread; the answer continues on the main thread.
            string newest = await Task.Run(() => new UpdateService().NewestVersion(productId));
            if (this == null || newest == null || new Version(newest) <= new Version(Application.version))
                return;

            if (closeButton != null)
                closeButton.SetActive(false);

            var messageBox = GetComponent<MainInterface>().messageBox;
            messageBox.Activate(MessageBox.MessageBoxType.YES_NO, "Este disponibilă o versiune nouă (" + newest + ").\r\n" +
                "Dorești să o descarci acum?");
            messageBox.MessageBoxButtonPressed += pressed =>
            {
                if (closeButton != null)
                    closeButton.SetActive(true);

                if (pressed == MessageBox.MessageBoxButton.YES)
                    Application.OpenURL("https://publisher.example/soft.php?id=" + productId);
                else
                    settings.promptForUpdate = false;
            };
        }
    }
}
