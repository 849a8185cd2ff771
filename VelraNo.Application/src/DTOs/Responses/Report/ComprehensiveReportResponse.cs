/*
 * Holds every section of the report as its own property, each created at construction, so a
 * section that was never filled reads as empty rather than null unless a setter replaces it. Apart
 * from the reception totals, each section is a model wrapping one List of its nested Detail rows,
 * and that list also starts empty. Amounts are long; material counts are decimal and other counts
 * are int. Nothing here computes or checks sums, so keeping the sections consistent is up to the
 * code that fills them.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// The center's comprehensive report for one period: reception totals and one list per view
/// (departments, banks, services, service groups, materials, insurances, staff, devices).
/// </summary>
public class ComprehensiveReportResponse
{
    /// <summary>
    /// The one section that is a single set of totals rather than a list of rows.
    /// </summary>
    public ReceptionReportModel ReceptionReport { get; set; } = new();
    public DepartmentReportModel DepartmentReport { get; set; } = new();
    public BankReportModel BanksReport { get; set; } = new();
    public DoneServiceReportModel DoneServicesReport { get; set; } = new();
    public DoneServiceGroupsModel DoneServicesByGroupReport { get; set; } = new();
    public SaleMaterialsReportModel SaleMaterialsReport { get; set; } = new();
    public InsuranceReportModel InsuranceReport { get; set; } = new();
    public SupplementInsuranceReportModel SupplementInsuranceReport { get; set; } = new();
    public DoctorsReportModel DoctorsReport { get; set; } = new();
    public AssistantsReportModel AssistantsReport { get; set; } = new();
    public SecretariesReportModel SecretariesReport { get; set; } = new();
    public DeviceReportModel DeviceReport { get; set; } = new();
    public DoneServiceByDoctorAssistantReportModel DoneServicesReportByDoctorAssistant { get; set; } = new();

    /// <summary>
    /// Period totals over receptions: their count, what was payable and what was paid, and how the
    /// cost splits between patient, insurance and supplement insurance.
    /// </summary>
    public class ReceptionReportModel
    {
        public int Count { get; set; }
        public long Payable { get; set; }
        public long Paid { get; set; }
        public long PatientShareAmount { get; set; }
        public long InsuranceShareAmount { get; set; }
        public long SupplementInsuranceShareAmount { get; set; }
    }

    public class DepartmentReportModel
    {
        public List<Detail> List { get; set; } = new();
        /// <summary>
        /// One department's row. Discounts are kept apart by kind (center, doctor, service,
        /// insurance contract and the two insurance-related amounts), so each can be shown or
        /// summed on its own.
        /// </summary>
        public class Detail
        {
            public string Name { get; set; }
            public int ReceptionCount { get; set; }
            public int DoneServicesCount { get; set; }
            public long ServiceCost { get; set; }
            public long PatientShareAmount { get; set; }
            public long InsuranceShareAmount { get; set; }
            public long CenterDiscount { get; set; }
            public long DiscountAmountForInsurance { get; set; }
            public long DiscountAmountForSupplementInsurance { get; set; }
            public long InsuranceContractDiscount { get; set; }
            public long ServiceDiscount { get; set; }
            public long SupplementInsuranceShareAmount { get; set; }
            public long DoctorDiscount { get; set; }
        }
    }

    /// <summary>
    /// Holds only a name and an amount per bank, while every other list section also carries a
    /// count.
    /// </summary>
    public class BankReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            public long Amount { get; set; }
        }
    }

    /// <summary>
    /// Has the same row shape as the service-group section; this one is keyed by service name and
    /// the next by group name.
    /// </summary>
    public class DoneServiceReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public long Cost { get; set; }
            public long PatientShareAmount { get; set; }
            public long InsuranceShareAmount { get; set; }
        }
    }

    public class DoneServiceGroupsModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public long Cost { get; set; }
            public long PatientShareAmount { get; set; }
            public long InsuranceShareAmount { get; set; }
        }
    }

    public class SaleMaterialsReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            /// <summary>
            /// Decimal, so fractional material quantities can be reported.
            /// </summary>
            public decimal Count { get; set; }
            public long Cost { get; set; }
            public long PatientShareAmount { get; set; }
            public long InsuranceShareAmount { get; set; }
            /// <summary>
            /// Free text carried with the material row, beyond the amount fields it shares with the
            /// service sections.
            /// </summary>
            public string Description { get; set; }
        }
    }

    /// <summary>
    /// Per-insurance counts and share. The supplement section below mirrors it, with the supplement
    /// share in place of the insurance share.
    /// </summary>
    public class InsuranceReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            public int ReceptionCount { get; set; }
            public int DoneServiceCount { get; set; }
            public long InsuranceShareAmount { get; set; }
        }
    }

    public class SupplementInsuranceReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            public int ReceptionCount { get; set; }
            public int DoneServiceCount { get; set; }
            public long SupplementInsuranceShareAmount { get; set; }
        }
    }

    /// <summary>
    /// The doctors, assistants and secretaries sections share one row shape: a full name, a count
    /// and a service cost.
    /// </summary>
    public class DoctorsReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string FullName { get; set; }
            public int Count { get; set; }
            public long ServiceCost { get; set; }
        }
    }

    public class AssistantsReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string FullName { get; set; }
            public int Count { get; set; }
            public long ServiceCost { get; set; }
        }
    }

    public class SecretariesReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string FullName { get; set; }
            public int Count { get; set; }
            public long ServiceCost { get; set; }
        }
    }

    /// <summary>
    /// Devices carry only a count, with no money amount.
    /// </summary>
    public class DeviceReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string Name { get; set; }
            public int Count { get; set; }
        }
    }

    /// <summary>
    /// Its rows hold only the doctor's full name, with a count and a cost.
    /// </summary>
    public class DoneServiceByDoctorAssistantReportModel
    {
        public List<Detail> List { get; set; } = new();
        public class Detail
        {
            public string DoctorFullName { get; set; }
            public int Count { get; set; }
            public long Cost { get; set; }
        }
    }
}
