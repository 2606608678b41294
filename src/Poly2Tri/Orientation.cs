/*
 * The three results of orienting points: clockwise, counterclockwise or collinear.
 */
namespace Poly2Tri
{
    public enum Orientation
    {
        CW, 
        CCW, 
        Collinear
    }
}
