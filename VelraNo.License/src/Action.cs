using System.Collections.Generic;

namespace VelraNo.License;

/// <summary>
/// A route entry of a Module: with a Prefix it covers the routes under it (all of them, or only the
/// listed Methods); without one, each of Methods is a whole route.
/// </summary>
public class Action
{
    public string Prefix { get; set; }
    public List<string> Methods { get; set; }
}
