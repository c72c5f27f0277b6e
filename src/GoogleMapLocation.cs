/// <summary>
/// A place on the map, in degrees.
/// </summary>
public class GoogleMapLocation
{
	public float latitude;
	public float longitude;
}
