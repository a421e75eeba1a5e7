/// <summary>
/// Names the side an animation plays toward, with NONE as the zero default.
/// </summary>
public enum AnimationDirection
{
  NONE = 0,
  FRONT,
  BACK,
  LEFT,
  RIGHT
}
