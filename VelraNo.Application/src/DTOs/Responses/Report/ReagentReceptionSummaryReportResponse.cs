namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// The reagents' yearly summary: patients counted overall, by referral source and by accepted
/// diagnosis.
/// </summary>
public class ReagentReceptionSummaryReportResponse
{
    public Dictionary<string, Dictionary<string, List<GetReagentReportData>>> Data { get; set; }
    public Dictionary<string, int> AcceptedDiagnosticCounts { get; set; }
    public int CountPatients { get; set; }
    public Dictionary<string, int> CountsByReferralSources { get; set; }
    public string Title { get; set; }
}

/// <summary>
/// One reagent's row of the summary.
/// </summary>
public class GetReagentReportData
{
    public string ReagentName { get; set; }
    public int Count { get; set; }
}

/// <summary>
/// One reception row that the reagents' stored procedure returns.
/// </summary>
public class GetReagentReceptionsData
{
    public int R_Id { get; set; }
    public int Patient_Id { get; set; }
    public string Reception_ReferralSource { get; set; }
}

/// <summary>
/// One virtual-reception row that the reagents' second stored procedure returns.
/// </summary>
public class GetReagentVirtualReceptionsData
{
    public int Patient_Id_temp { get; set; }
    public string Reception_ReferralSource_temp { get; set; }
    public string SupplementInsurance_Group_temp { get; set; }
}
