namespace SelbeRio.Interface.Android
{
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Holds the licence-key field to a key's 11 characters.
    /// </summary>
    public class CodeField : MonoBehaviour
    {
        private const int KEY_LENGTH = 11;

        private void Awake()
        {
            GetComponent<TMP_InputField>().characterLimit = KEY_LENGTH;
        }
    }
}
