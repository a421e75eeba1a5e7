/// <summary>
/// Character validators for UIInput: each returns the typed character, or 0 to drop it.
/// </summary>
public static class InputValidator
{
	/// <summary>
	/// Digits, a minus sign at the start and one decimal point.
	/// </summary>
	public static char NumberFloat(string text, char ch)
	{
		if (ch >= '0' && ch <= '9')
		{
			return ch;
		}
		if (ch == '-' && text.Length == 0)
		{
			return ch;
		}
		if (ch == '.' && text.IndexOf('.') == -1)
		{
			return ch;
		}
		return (char)0;
	}
}
