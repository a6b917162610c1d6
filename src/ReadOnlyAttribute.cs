using UnityEngine;

/// <summary>
/// Read only attribute.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute {
}
