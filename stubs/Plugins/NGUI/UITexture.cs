// Stand-in for the NGUI widget library's UITexture: a widget showing one texture (UIWidget.mainTexture); draws nothing.
public class UITexture : UIWidget
{
}
