/*
 * A row for an entity of an accounting object type: its id, init code, name and an optional doctor
 * or patient id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public class NoneGeneratedAccObjectResponseDto
{
    public int Id { get; set; }
    public string InitCode { get; set; }
    public string Name { get; set; }
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }
    /// <summary>The kind of entity the row lists.</summary>
    public VelraNo.Shared.AppEnums.AccountingObjectType Type { get; set; }

    public NoneGeneratedAccObjectResponseDto() { }

    /// <summary>
    /// Fills only Id, Name and Type by tuple assignment. InitCode, DoctorId and PatientId stay
    /// null.
    /// </summary>
    public NoneGeneratedAccObjectResponseDto(int id, string name, VelraNo.Shared.AppEnums.AccountingObjectType type) => (Id, Name, Type) = (id, name, type);
}
