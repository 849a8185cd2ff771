namespace VelraNo.Application.DTOs.Responses.Report;

public class ComprehensiveReportResponse
{
    public string ReceptionReport { get; set; }
    public string DepartmentReport { get; set; }
    public string BanksReport { get; set; }
    public string DoneServicesReport { get; set; }
    public string DoneServicesByGroupReport { get; set; }
    public string SaleMaterialsReport { get; set; }
    public string InsuranceReport { get; set; }
    public string SupplementInsuranceReport { get; set; }
    public string DoctorsReport { get; set; }
    public string AssistantsReport { get; set; }
    public string SecretariesReport { get; set; }
    public string DeviceReport { get; set; }
    public string DoneServicesReportByDoctorAssistant { get; set; }

    public class AssistantsReportModel
    {
    }

    public class BankReportModel
    {
    }

    public class DepartmentReportModel
    {
    }

    public class DeviceReportModel
    {
    }

    public class DoctorsReportModel
    {
    }

    public class DoneServiceByDoctorAssistantReportModel
    {
    }

    public class DoneServiceGroupsModel
    {
    }

    public class DoneServiceReportModel
    {
    }

    public class InsuranceReportModel
    {
    }

    public class ReceptionReportModel
    {
        public int Count { get; set; }
        public long Payable { get; set; }
        public long Paid { get; set; }
        public long PatientShareAmount { get; set; }
        public long InsuranceShareAmount { get; set; }
        public long SupplementInsuranceShareAmount { get; set; }
    }

    public class SaleMaterialsReportModel
    {
    }

    public class SecretariesReportModel
    {
    }

    public class SupplementInsuranceReportModel
    {
    }
}
