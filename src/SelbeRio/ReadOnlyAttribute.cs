using UnityEngine;

namespace SelbeRio
{
    /// <summary>
    /// Inspector marker: the field is shown but cannot be edited there.
    /// </summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
