/*
 * Switches the game's fonts between four alphabets. Widgets point at three fixed fonts: header,
 * header number and normal. ChangeFont sets each fixed font's replacement to the matching Latin,
 * Korean, Chinese or Japanese font, so every widget using them changes at once. The instance is
 * exposed as a static singleton.
 */
using UnityEngine;

public class FontsManager : MonoBehaviour
{
	/// <summary>
	/// Stays null until Awake runs, and a later FontsManager's Awake overwrites it.
	/// </summary>
	private static FontsManager _instance = null;

	public static FontsManager Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Each value chooses one set of three fonts in ChangeFont.
	/// </summary>
	public enum Alphabet { Latin, Korean, Chinese, Japanese };

    public UIFont HeaderFont;
    public UIFont HeaderNumberFont;
    public UIFont NormalFont;

    public UIFont LatinHeaderFont;
    public UIFont LatinHeaderNumberFont;
    public UIFont LatinNormalFont;

    public UIFont KoreanHeaderFont;
    public UIFont KoreanHeaderNumberFont;
    public UIFont KoreanNormalFont;

    public UIFont ChineseHeaderFont;
    public UIFont ChineseHeaderNumberFont;
    public UIFont ChineseNormalFont;

    public UIFont JapaneseHeaderFont;
    public UIFont JapaneseHeaderNumberFont;
    public UIFont JapaneseNormalFont;

	void Awake() {
		_instance = this;
	}

	/// <summary>
	/// Only the replacement on the three fixed fonts changes, so switching back and forth is cheap.
	/// Any alphabet set up in the inspector can be restored later.
	/// </summary>
	public void ChangeFont(Alphabet alp) {
		switch (alp) {
		case Alphabet.Latin:
            HeaderFont.replacement = LatinHeaderFont;
            HeaderNumberFont.replacement = LatinHeaderNumberFont;
            NormalFont.replacement = LatinNormalFont;
			break;
		case Alphabet.Korean:
			HeaderFont.replacement = KoreanHeaderFont;
            HeaderNumberFont.replacement = KoreanHeaderNumberFont;
            NormalFont.replacement = KoreanNormalFont;
			break;
		case Alphabet.Chinese:
			HeaderFont.replacement = ChineseHeaderFont;
            HeaderNumberFont.replacement = ChineseHeaderNumberFont;
            NormalFont.replacement = ChineseNormalFont;
			break;
		case Alphabet.Japanese:
			HeaderFont.replacement = JapaneseHeaderFont;
            HeaderNumberFont.replacement = JapaneseHeaderNumberFont;
            NormalFont.replacement = JapaneseNormalFont;
			break;
		}
	}
}
