/*
 * One field change recorded on a reception, or on one of its done services, flattened with the
 * changer's name; MapFromEntities builds these from log rows.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalRecords;

public class MedicalRecordChangeLogResponse
{
    public int Id { get; set; }
    public int ReceptionId { get; set; }
    public int? DoneServiceId { get; set; }
    public string PropertyName { get; set; }
    public string OldValue { get; set; }
    public string NewValue { get; set; }
    public int ChangedById { get; set; }
    public string ChangedByFullName { get; set; }
    public DateTime CreateDate { get; set; }

    /// <summary>
    /// One response per log row, in the rows' order; ChangedByFullName needs ChangedBy loaded.
    /// </summary>
    public static IEnumerable<MedicalRecordChangeLogResponse> MapFromEntities(IEnumerable<MedicalRecordLog> entities)
    {
        // ToList runs the projection at once, so the caller gets a filled list; a null ChangedBy
        // yields a single space as the name, because null strings join as empty, while first name
        // A and last name B yield "A B".
        return entities.Select(x => new MedicalRecordChangeLogResponse
        {
            Id = x.Id,
            ReceptionId = x.ReceptionId,
            DoneServiceId = x.DoneServiceId,
            PropertyName = x.PropertyName,
            OldValue = x.OldValue,
            NewValue = x.NewValue,
            ChangedById = x.ChangedById,
            ChangedByFullName = x.ChangedBy?.FirstName + " " + x.ChangedBy?.LastName,
            CreateDate = x.CreateDate
        }).ToList();
    }
}
