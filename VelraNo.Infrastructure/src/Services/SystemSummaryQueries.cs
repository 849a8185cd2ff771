namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The un-executed queries of one system-summary window: the center's receptions, their done
/// services and the patients added to the center in that window.
/// </summary>
public class SystemSummaryQueries(
    IQueryable<Reception> receptionsQuery,
    IQueryable<DoneService> doneServicesQuery,
    IQueryable<CenterPatient> patientsQuery)
{
    public IQueryable<Reception> Receptions { get; } = receptionsQuery;
    public IQueryable<DoneService> DoneServices { get; } = doneServicesQuery;
    public IQueryable<CenterPatient> Patients { get; } = patientsQuery;
}
