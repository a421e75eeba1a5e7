/// <summary>
/// Kinds of room acoustics, from cramped to great hall, with None first.
/// </summary>
public enum AudioAreaStates
{
  None, 
  Cramped,
  Normal,
  GreatHall,
}
