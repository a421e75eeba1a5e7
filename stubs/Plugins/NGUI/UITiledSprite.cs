// Stand-in for the NGUI widget library's UITiledSprite (a tiled UISlicedSprite); draws nothing.
public class UITiledSprite : UISlicedSprite
{
}
