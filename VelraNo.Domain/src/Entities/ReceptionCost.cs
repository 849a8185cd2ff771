using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A cost the center spent on a reception, under one of its administrative cost headings.
/// </summary>
public class Cost : BaseCenterEntity
{
    public int ReceptionId { get; set; }
    public Reception Reception { get; set; }
    public int? CategoryId { get; set; }
    public AdministrativeCost Category { get; set; }
    public long Price { get; set; }
}

/// <summary>
/// A dental price chart entry of the center.
/// </summary>
public class DentalServicePrice : BaseCenterEntity
{
    public int ServicePriceChartId { get; set; }
}

/// <summary>
/// A patient recorded as a dependent for services (covered through another insured person).
/// </summary>
public class PatientServiceDependent : BaseCenterEntity
{
    public int PatientId { get; set; }
    public Patient Patient { get; set; }
}
