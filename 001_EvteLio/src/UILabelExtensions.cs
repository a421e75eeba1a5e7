using UnityEngine;

/// <summary>
/// Measures of a label's text.
/// </summary>
public static class UILabelExtensions
{
	/// <summary>
	/// Size of the printed text in the label's parent space: its size in characters' units scaled
	/// by the label's scale.
	/// </summary>
	public static Vector2 TextSize(this UILabel label)
	{
		Vector3 scale = label.transform.localScale;
		return new Vector2(label.relativeSize.x * scale.x, label.relativeSize.y * scale.y);
	}
}
