// Stand-in for the community TextSize helper (measures a TextMesh's text); the game only creates it for its text field and never asks it for a size.
using UnityEngine;

public class TextSize
{
    public TextSize(TextMesh textMesh)
    {
    }
}
