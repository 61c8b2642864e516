/// <summary>
/// A grid cell: X is the world x, Y the world z.
/// </summary>
public class Point
{
    public int X;
    public int Y;

    public Point(int x, int y)
    {
        X = x;
        Y = y;
    }
}
