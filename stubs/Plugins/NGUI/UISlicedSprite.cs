// Stand-in for the NGUI widget library's UISlicedSprite (a nine-sliced UISprite); draws nothing.
public class UISlicedSprite : UISprite
{
}
