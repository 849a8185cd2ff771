namespace VelraNo.Application.DTOs.Requests.Laboratory;

/// <summary>
/// One cell of the lab work list: the result of one test for one reception; a test not done for
/// the reception has no done service id and is read-only.
/// </summary>
public class DoneServiceResult
{
    public int? DoneServiceId { get; set; }
    public decimal? NumericResult { get; set; }
    public string ResultText { get; set; }
    public string DefaultResult { get; set; }
    public bool ReadOnly { get; set; }
    public bool IsParent { get; set; }
    public bool IsDifferential { get; set; }
    public int? GroupId { get; set; }
    public LabTestStatus? StatusId { get; set; }
}
