using System;
using System.Collections.Generic;

namespace VelraNo.License.DTOs;

/// <summary>
/// What the licence server answers for a centre's licence key: its verdict and message, the expiry,
/// the licensed modules and the limits the centre may reach.
/// </summary>
public class LicenseInfoResponseDto
{
    public bool IsValid { get; set; }
    public string Message { get; set; }
    public DateTime? ExpireDate { get; set; }
    public List<int> ModuleIds { get; set; } = [];
    public int NumberOfUsers { get; set; }
    public int NumberOfDoctors { get; set; }
    public int NumberOfUsersWithoutlogin { get; set; }
    public int DepartmentCount { get; set; }
}
