/*
 * Tests the staff work reports on one reception scenario built by ReportScenario.SaveAsync. Each
 * test passes its own name, which shows up in the service and bank names it checks, such as
 * "Secretary Visit". The reports are resolved for the scenario's clinic and cover only today. Each
 * Excel export is flattened into its cell texts by ReportScenario.Cells and searched for an
 * expected value.
 */
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The reports on the staff's work: secretaries, doctors and assistants.
/// </summary>
[Collection("Reports")]
public class ReportServiceStaffTests(ReportsFixture fx)
{
    [Fact]
    public async Task The_secretary_reports_list_the_receptions_the_secretary_made_under_their_names()
    {
        var s = await ReportScenario.SaveAsync(fx, "Secretary");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var today = new GetSecretaryWorkTimeParams { From = DateTime.Today, UpTo = DateTime.Today };

        var work = await reports.GetSecretaryWorkTimeReportAsync(today);
        var rollCall = await reports.GetSecretaryRollCallReportAsync(s.Creator.Id, today);
        var summaryRequest = new GetDoctorDeliveredServicesReportParams { UserId = s.Creator.Id, From = DateTime.Today, UpTo = DateTime.Today };
        var summary = await reports.GetWorkingSummaryAsync(summaryRequest);

        // The work time report has a single row for the reception's creator, with a count of 1.
        Assert.Equal((1, s.Creator.Id), (Assert.Single(work.SecretaryWork).Count, work.SecretaryWork[0].SecretaryId));
        var row = Assert.Single(rollCall.SecretaryWork);
        // The roll call row carries the service's amount of 3000 and the service named after this
        // test.
        Assert.Equal((1, 3000L, "Secretary Visit"), (row.Count, row.Amount, row.Service));
        Assert.Equal(("Sara Karimi", "Sara Karimi", "Reza Nazari"), (work.SecretaryWork[0].SecretaryName, row.SecretaryName, row.PatientName));
        // One reception, and none revoked.
        Assert.Equal((1, 0), (summary.ReceptionCount, summary.RevokedReceptionCount));
        // Received amounts are grouped by bank; the scenario's one bank payment gives 1000.
        Assert.Equal(("Secretary Bank", 1000L), (Assert.Single(summary.ReceivedAmount).BankName, summary.ReceivedAmount[0].TotalReceivedAmount));

        // A payment from the patient's account has no bank: it is summed apart, under no bank name.
        await fx.SaveAsync(new ReceptionPayment { ReceptionId = s.Reception.Id, Amount = 500, PaidFromPatientAccount = true });
        // The summary is read again after the extra 500 is saved, through the same scope.
        summary = await reports.GetWorkingSummaryAsync(summaryRequest);
        // Ordered by amount, the bankless 500 comes first; the cast gives the null its string type
        // inside the tuple.
        Assert.Equal([((string)null, 500L), ("Secretary Bank", 1000L)], summary.ReceivedAmount.OrderBy(x => x.TotalReceivedAmount).Select(x => (x.BankName, x.TotalReceivedAmount)));
    }

    [Fact]
    public async Task The_doctor_financial_report_sums_the_doctor_s_share_per_service_and_exports_it()
    {
        var s = await ReportScenario.SaveAsync(fx, "DoctorFinance");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var request = new GetDoctorFinancialAmountWorkTimeParams { DoctorId = s.Doctor.Id, From = DateTime.Today, UpTo = DateTime.Today };

        // The on-screen report and the Excel export are built from the same request.
        var report = await reports.GetDoctorFinancialAmountReportAsync(request);
        var cells = ReportScenario.Cells(await reports.GetDoctorFinancialAmountReportExportToExcelAsync(request));

        var row = Assert.Single(report.Services);
        // The doctor's 4000 and the center's 6000 add up to the service cost of 10000; the
        // insurer's 7000 is reported apart.
        Assert.Equal((2, 10000L, 4000L, 6000L, 7000L), (row.Count, row.ServiceCost, row.DoctorAmount, row.CenterAmount, row.InsuranceAmount));
        Assert.Contains("DoctorFinance Visit", cells);
    }

    [Fact]
    public async Task The_assistant_financial_report_counts_only_services_with_the_assistant_s_setting()
    {
        var assistant = ReportScenario.NewUser("Ali", "Assistant");
        // Before saving, the callback adds an assistant share to the first done service: 1500 for
        // the assistant and 8500 for the center, which add up to 10000.
        var s = await ReportScenario.SaveAsync(fx, "AssistantFinance", r =>
            r.DoneServices[0].DoneServiceUsers.Add(new DoneServiceUsers { Assistant = assistant, UserShareAmount = 1500, CenterShareAmount = 8500 }));
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var request = new GetAssistantFinancialReportParams { AssistantId = assistant.Id, From = DateTime.Today, UpTo = DateTime.Today };

        // With no AssistantCenterService saved for the assistant, the report has no services.
        var without = await reports.GetAssistantFinancialAmountReportAsync(request);
        // The setting links the assistant to the scenario's service detail in this clinic.
        await fx.SaveAsync(new AssistantCenterService { AssistantId = assistant.Id, ServiceDetailId = s.Service.ServiceDetailId, ClinicId = s.Clinic.Id });
        // The second report runs through the same scope and now finds the row.
        var with = await reports.GetAssistantFinancialAmountReportAsync(request);

        Assert.Empty(without.Services);
        Assert.Equal((1500L, 8500L, "AssistantFinance Visit"), (Assert.Single(with.Services).AssistantAmount, with.Services[0].CenterAmount, with.Services[0].ServiceName));
    }

    [Fact]
    public async Task The_delivered_services_reports_list_the_doctor_s_receptions_and_export_them()
    {
        var s = await ReportScenario.SaveAsync(fx, "Delivered");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var doctor = await reports.GetDoctorDeliveredServicesReportAsync(new GetDeliveredServicesReportParams { DoctorId = s.Doctor.Id, SecretaryId = s.Creator.Id, From = DateTime.Today, UpTo = DateTime.Today });
        // A doctor id 1000 above the scenario's matches no doctor, so the report is empty.
        var otherDoctor = await reports.GetDoctorDeliveredServicesReportAsync(new GetDeliveredServicesReportParams { DoctorId = s.Doctor.Id + 1000, From = DateTime.Today, UpTo = DateTime.Today });
        // The assistant delivered services report is filtered by the doctor here, not by an
        // assistant.
        var assistant = await reports.GetAssistantDeliveredServicesReportAsync(new GetAssistantDeliveredServicesReportParams { DoctorId = s.Doctor.Id, From = DateTime.Today, UpTo = DateTime.Today });
        var doctorCells = ReportScenario.Cells(await reports.GetDoctorDeliveredServicesReportExportToExcelAsync(new GetDeliveredServicesReportParams { DoctorId = s.Doctor.Id, From = DateTime.Today, UpTo = DateTime.Today }));
        var assistantCells = ReportScenario.Cells(await reports.GetDoctorFinancialAmountReportExportToExcelAsync(new GetAssistantDeliveredServicesReportParams { DoctorId = s.Doctor.Id, From = DateTime.Today, UpTo = DateTime.Today }));

        // One row, for the scenario's reception, with services cost 10000.
        Assert.Equal((s.Reception.Id, 10000L), (Assert.Single(doctor.Data).ReceptionId, doctor.Data[0].ServicesCost));
        Assert.Empty(otherDoctor.Data);
        Assert.Equal(s.Reception.Id, Assert.Single(assistant.Data).ReceptionId);
        // Each export is checked only for the reception's id among its cells.
        Assert.Contains(s.Reception.Id.ToString(), doctorCells);
        Assert.Contains(s.Reception.Id.ToString(), assistantCells);
    }

    [Fact]
    public async Task The_reception_summaries_list_each_reception_of_the_doctor_or_assistant_once()
    {
        var assistant = ReportScenario.NewUser("Mina", "Assistant");
        var s = await ReportScenario.SaveAsync(fx, "Summary");
        // The assistant is tied to the reception by a ReceptionAssistantSelected row, not by a
        // done service share.
        await fx.SaveAsync(new ReceptionAssistantSelected { ReceptionId = s.Reception.Id, Assistant = assistant });
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var doctorRequest = new GetDoctorWorkSummaryReportParams { DoctorId = s.Doctor.Id, SecretaryId = s.Creator.Id, From = DateTime.Today, UpTo = DateTime.Today };
        var assistantRequest = new GetAssistantWorkSummaryReportParams { AssistantId = assistant.Id, From = DateTime.Today, UpTo = DateTime.Today };

        var doctor = await reports.GetDoctorReceptionSummaryReportAsync(doctorRequest);
        var assistantReport = await reports.GetAssistantReceptionSummaryReportAsync(assistantRequest);
        var doctorCells = ReportScenario.Cells(await reports.GetDoctorReceptionSummaryReportExportToExcelAsync(doctorRequest));
        var assistantCells = ReportScenario.Cells(await reports.GetAssistantReceptionSummaryReportExportToExcelAsync(assistantRequest));

        // Assert.Single shows the reception is listed once; its payable is 3000.
        Assert.Equal((s.Reception.PatientId, 3000L), (Assert.Single(doctor.Data).PatientId, doctor.Data[0].PayAble));
        // The assistant report, filtered by the assistant selected above, lists the same reception
        // once.
        Assert.Equal(s.Reception.Id, Assert.Single(assistantReport.Data).ReceptionId);
        Assert.Contains(s.Reception.Id.ToString(), doctorCells);
        Assert.Contains(s.Reception.Id.ToString(), assistantCells);
    }
}
