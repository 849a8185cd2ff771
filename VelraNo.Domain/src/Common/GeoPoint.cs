using Microsoft.EntityFrameworkCore;

namespace VelraNo.Domain.Common;

/// <summary>
/// A place on the map: X is the longitude, Y the latitude.
/// </summary>
[Owned]
public class GeoPoint
{
    public double X { get; set; }
    public double Y { get; set; }
}
