 /// <summary>
 /// Image file format choice: Tga (0) or Jpg (1).
 /// </summary>
 public enum IMGFormat
 {
     Tga,
     Jpg
 };
