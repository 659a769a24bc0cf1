/*
 * Pairs a board coordinate with the side shown at the front, so dx and dy give screen positions:
 * unchanged when white is in front, otherwise mirrored as 7 minus the value. FromDisplayXY undoes
 * the mirror, e.g. display (0,0) with black in front gives board (7,7).
 */
namespace Chess
{
  public class DisplayCoordinate : Coordinate
  {
    public bool isFrontWhite = true;

    public DisplayCoordinate(int x, int y, bool isFrontWhite) : base(x, y)
    {
      this.isFrontWhite = isFrontWhite;
    }
    public DisplayCoordinate(int index, bool isFrontWhite) : base(index)
    {
      this.isFrontWhite = isFrontWhite;
    }
    public DisplayCoordinate(Coordinate co, bool isFrontWhite) : base(co.x, co.y)
    {
      this.isFrontWhite = isFrontWhite;
    }
    public int dx
    {
      get
      {
        return isFrontWhite ? x : 7 - x;
      }
    }
    public int dy
    {
      get
      {
        return isFrontWhite ? y : 7 - y;
      }
    }
    public static DisplayCoordinate FromDisplayXY(int dx, int dy, bool isFrontWhite)
    {
      return isFrontWhite ? new DisplayCoordinate(dx, dy, isFrontWhite) : new DisplayCoordinate(7 - dx, 7 - dy, isFrontWhite);
    }
  }
}
