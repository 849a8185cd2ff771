/*
 * Nests an organization's places as a tree so the whole hierarchy arrives in one response.
 */
namespace VelraNo.Application.DTOs.Responses.Organiaztion;

/// <summary>
/// An organization with its states, their cities, and the offices and clinics of each city with their departments.
/// </summary>
public class OrganizationTreeResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public List<StateNode> States { get; set; }

    public class StateNode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<CityNode> Cities { get; set; }
    }

    /// <summary>
    /// A city holds offices and clinics side by side as two separate lists; neither is nested in
    /// the other.
    /// </summary>
    public class CityNode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<OfficeNode> Offices { get; set; }
        public List<ClinicNode> Clinics { get; set; }
    }

    /// <summary>
    /// Offices expose a Title while clinics expose a Name, so code walking both lists must read
    /// different properties.
    /// </summary>
    public class OfficeNode
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public List<DepartmentNode> Departments { get; set; }
    }

    public class ClinicNode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<DepartmentNode> Departments { get; set; }
    }

    /// <summary>
    /// Shared by offices and clinics, so a department looks the same under either branch.
    /// </summary>
    public class DepartmentNode
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
