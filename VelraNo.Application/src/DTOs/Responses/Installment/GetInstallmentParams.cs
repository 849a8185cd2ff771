/*
 * Adds patient, overdue and account document filters to the center paging parameters, and each of
 * them can be left null.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Responses.Installment;

public class GetInstallmentParams : CenterPagedParamData
{
    public int? PatientId { get; set; }
    public bool? Overdue { get; set; }
    public int? AccountDocumentId { get; set; }
}
