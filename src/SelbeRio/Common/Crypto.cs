namespace SelbeRio.Common
{
    /// <summary>
    /// The framework's cipher holder. DRM only constructs it; nothing here encrypts or decrypts.
    /// </summary>
    public class Crypto
    {
    }
}
