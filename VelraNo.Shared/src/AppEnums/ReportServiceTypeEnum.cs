namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The kind of ordered service a receipts report keeps: receptions whose visit has an order of
/// that kind; no value keeps every reception.
/// </summary>
public enum ReportServiceTypeEnum
{
    LaboratoryService = 1,
    ImagingService = 2,
    UltrasoundService = 3,
    EndoscopyService = 4,
    AngiographyService = 5,
    ActionService = 6
}
