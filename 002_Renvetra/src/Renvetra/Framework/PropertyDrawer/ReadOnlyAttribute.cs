/*
 * Marker property attribute with no data; its presence on a field is all it carries.
 */
using UnityEngine;

namespace Renvetra.Framework.PropertyDrawer
{
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
