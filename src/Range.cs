/// <summary>
/// Holds a mutable Min/Max pair of floats, with no check that Min stays at or below Max;
/// GameController fills it and passes both values to Random.Range for banana spawn delays.
/// </summary>
public class Range
{
    public float Min { get; set; }
    public float Max { get; set; }
}
