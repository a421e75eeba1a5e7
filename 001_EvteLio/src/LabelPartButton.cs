using UnityEngine;

/// <summary>
/// One part of an expression in the expression editor. The parts form a chain through Next and
/// are laid out left to right, wrapping to a new line at MaxWidth.
/// </summary>
public class LabelPartButton : MonoBehaviour
{
	public UILabel Label;
	public LabelPartButton Next;
	public float MaxWidth;
	public float Padding = 6f;
	public float LineHeight = 22f;
	public Color NormalColor = Color.white;
	public Color SelectedColor = Color.yellow;

	private bool selected;

	public bool Selected
	{
		get { return selected; }
		set
		{
			selected = value;
			Label.color = selected ? SelectedColor : NormalColor;
		}
	}

	private float Width
	{
		get { return Label.relativeSize.x * Label.transform.localScale.x + Padding; }
	}

	public void SetPosition(int x, int y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	/// <summary>
	/// Places the following parts after this one, each on the next line when it would pass
	/// MaxWidth.
	/// </summary>
	public void UpdateView()
	{
		if (Next == null)
		{
			return;
		}

		int x = (int)(transform.localPosition.x + Width);
		int y = (int)transform.localPosition.y;
		if (x + Next.Width > MaxWidth)
		{
			x = 0;
			y -= (int)LineHeight;
		}
		Next.SetPosition(x, y);
		Next.UpdateView();
	}
}
