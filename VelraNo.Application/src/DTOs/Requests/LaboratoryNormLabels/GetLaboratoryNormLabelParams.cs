/*
 * Page number and size. Both are 0 when the caller leaves them out.
 */
namespace VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;

public class GetLaboratoryNormLabelParams
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
