// Stand-in for the NGUI widget library's UILabel: keeps what the game sets and measures the text roughly; draws nothing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    // Average glyph advance as a share of the font size, used to measure text without a font.
    const float GlyphWidth = 0.5f;

    [SerializeField] string mText = "";
    [SerializeField] int mLineWidth;

    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? "";
            if (mText != v)
            {
                mText = v;
                MarkAsChanged();
            }
        }
    }

    public int lineWidth
    {
        get { return mLineWidth; }
        set
        {
            if (mLineWidth != value)
            {
                mLineWidth = value;
                MarkAsChanged();
            }
        }
    }

    /// <summary>
    /// This is a rough estimate, unlike NGUI, which measures with the font's glyph advances. The
    /// width is the longest line's character count times 0.5, so "Hello" gives 2.5 by 1 line.
    /// </summary>
    public override Vector2 relativeSize
    {
        get
        {
            List<string> lines = Lines();
            int longest = 0;
            foreach (string line in lines)
                if (line.Length > longest) longest = line.Length;
            return new Vector2(Mathf.Max(longest * GlyphWidth, 1f), Mathf.Max(lines.Count, 1));
        }
    }

    /// <summary>
    /// Lines wrap at a character count, not at measured glyph widths as in NGUI. A lineWidth of 100
    /// with a local x scale of 20 allows floor(100 / (20 * 0.5)) = 10 characters per line.
    /// </summary>
    List<string> Lines()
    {
        string plain = StripColorCodes(mText);
        int maxChars = 0;
        if (mLineWidth > 0)
        {
            float size = Mathf.Abs(transform.localScale.x);
            if (size <= 0f) size = 1f;
            maxChars = Mathf.Max(1, Mathf.FloorToInt(mLineWidth / (size * GlyphWidth)));
        }
        List<string> result = new List<string>();
        foreach (string raw in plain.Replace("\r", "").Split('\n'))
        {
            if (maxChars <= 0 || raw.Length <= maxChars)
            {
                result.Add(raw);
                continue;
            }
            StringBuilder line = new StringBuilder();
            foreach (string word in raw.Split(' '))
            {
                string w = word;
                if (line.Length > 0 && line.Length + 1 + w.Length > maxChars)
                {
                    result.Add(line.ToString());
                    line.Length = 0;
                }
                while (w.Length > maxChars)
                {
                    if (line.Length > 0)
                    {
                        result.Add(line.ToString());
                        line.Length = 0;
                    }
                    result.Add(w.Substring(0, maxChars));
                    w = w.Substring(maxChars);
                }
                if (line.Length > 0) line.Append(' ');
                line.Append(w);
            }
            result.Add(line.ToString());
        }
        return result;
    }

    // Removes "[rrggbb]" and "[-]" colour codes.
    public static string StripColorCodes(string s)
    {
        if (string.IsNullOrEmpty(s) || s.IndexOf('[') < 0) return s ?? "";
        StringBuilder sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[')
            {
                if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') { i += 2; continue; }
                if (i + 7 < s.Length && s[i + 7] == ']' && IsHex(s, i + 1, 6)) { i += 7; continue; }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++)
        {
            char c = s[i];
            bool hex = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
            if (!hex) return false;
        }
        return true;
    }
}
