using System.Collections.Generic;

namespace VelraNo.License;

/// <summary>
/// One licensable feature of AppModules: its number, display name, the routes it covers and
/// whether it belongs to the base package.
/// </summary>
public class Module
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<Action> Actions { get; set; }
    /// <summary>
    /// A base module comes with every valid licence; the others only when the licence lists their Id.
    /// </summary>
    public bool IsBase { get; set; }
}
