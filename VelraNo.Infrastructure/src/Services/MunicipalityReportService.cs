/*
 * Builds two tag-delimited text reports for the current center and returns them as UTF-8
 * MemoryStreams: one from receptions and their done services, one from pharmacy sale factors and
 * their details. Each public method composes an EF Core query from the request, loads it, and
 * throws BadRequestException when nothing is found. It then writes a header from the center's
 * MunicipalityReportSetting row, followed by one <X> block per record holding a <PH> header and
 * one <BY> body per line item. Both methods share only the injected context and center service,
 * and each call resolves the center id again.
 */
using System.Text;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MunicipalityReport;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class MunicipalityReportService : IMunicipalityReportService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;

    public MunicipalityReportService(ApplicationDbContext context,
        ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    /// <summary>
    /// Every non-null or non-empty request field adds its own Where, so the filters combine with
    /// AND. The returned stream wraps the finished byte array and starts at position 0.
    /// </summary>
    public async Task<MemoryStream> GetDoneServiceReportAsync(GetMunicipalityReportParams request)
    {
        var centerId = _centerService.GetCenterId();

        // The includes load the patient, user, doctor, insurance and service details that the
        // header and body helpers read. AsSplitQuery sends a separate SQL query per collection
        // include. AsNoTracking means trimming DoneServices further down changes only the report,
        // never stored data.
        var receptionQuery = _context.Receptions
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.Doctor)
            .Include(x => x.BookLetInsuranceType)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.Insurance)
            .FilterCenter(centerId)
            .Where(x => x.InsuranceId == request.InsuranceId)
            .OrderByDescending(x => x.CreateDate)
            .AsSplitQuery()
            .AsNoTracking();

        // This starts a new primary sort, so the CreateDate ordering above no longer decides the
        // order. Any other enum value throws before the query runs.
        receptionQuery = request.OrderBy switch
        {
            OrderListType.DescendingDate => receptionQuery.OrderByDescending(x => x.ReceptionDate),
            OrderListType.AscendingDate => receptionQuery.OrderBy(x => x.ReceptionDate),
            _ => throw new BadRequestException("کد نوع مرتب سازی معتبر نمی باشد"),
        };


        // Without FromTime only the date parts are compared. With it, both sides are cut to the
        // minute, so a reception at 08:29:45 passes an 08:29 bound because its seconds are
        // dropped.
        if (request.From != null)
        {
            if (request.FromTime == null)
            {
                receptionQuery = receptionQuery.Where(x =>
                    x.ReceptionDate.Date >= request.From.Value.Date);
            }
            else
            {
                var fromDateTime = request.From.Value;
                var fromTimeOfDay = request.FromTime.Value;
                var dateTime = new DateTime(fromDateTime.Year, fromDateTime.Month, fromDateTime.Day, fromTimeOfDay.Hours, fromTimeOfDay.Minutes, 0);

                // DateTime2FromParts rebuilds the reception time in SQL with seconds and fractions
                // set to zero, so the comparison runs at minute precision.
                receptionQuery = receptionQuery.Where(x =>
                    EF.Functions.DateTime2FromParts(
                        x.ReceptionDate.Date.Year,
                        x.ReceptionDate.Month,
                        x.ReceptionDate.Day,
                        x.ReceptionDate.Hour,
                        x.ReceptionDate.Minute,
                        0, 0, 0) >= dateTime);
            }
        }

        // An empty array is treated like null and adds no filter. Any over the array translates to
        // an IN list.
        if (request.InsuranceContractIds != null && request.InsuranceContractIds.Length > 0)
            receptionQuery = receptionQuery.Where(_ => request.InsuranceContractIds.Any(x => x == _.InsuranceContractId));

        // Matches through the SupplementaryInsuranceContract navigation, so a reception without
        // that contract cannot match once this filter is active.
        if (request.SupplementInsuranceContractIds != null && request.SupplementInsuranceContractIds.Length > 0)
            receptionQuery = receptionQuery.Where(_ => request.SupplementInsuranceContractIds
                .Any(x => x == _.SupplementaryInsuranceContract.Id));

        if (request.UpTo != null)
        {
            if (request.UpToTime == null)
            {
                receptionQuery = receptionQuery.Where(x =>
                    x.ReceptionDate.Date <= request.UpTo.Value.Date);
            }
            else
            {
                var upToDateTime = request.UpTo.Value;
                // UpToTime goes through ToFixTime first. When IsFixTime holds for the result, the
                // full DateTime, including seconds and milliseconds, is compared directly.
                // Otherwise both sides are cut to the minute, as in the From branch.
                var upToTimeOfDay = request.UpToTime.Value.ToFixTime();
                var dateTime = new DateTime(upToDateTime.Year, upToDateTime.Month, upToDateTime.Day, upToTimeOfDay.Hours, upToTimeOfDay.Minutes, upToTimeOfDay.Seconds, upToTimeOfDay.Milliseconds);
                if (upToTimeOfDay.IsFixTime())
                    receptionQuery = receptionQuery.Where(x => x.ReceptionDate <= dateTime);
                else
                    receptionQuery = receptionQuery.Where(x =>
                    EF.Functions.DateTime2FromParts(
                        x.ReceptionDate.Date.Year,
                        x.ReceptionDate.Month,
                        x.ReceptionDate.Day,
                        x.ReceptionDate.Hour,
                        x.ReceptionDate.Minute,
                        0, 0, 0) <= dateTime);
            }
        }

        // A daily time window is added only when both times and both dates are given, the dates
        // differ and the times differ. A same-day range relies on the full date-time bounds above
        // instead.
        var fromTime = request.FromTime;
        var upToTime = request.UpToTime.ToFixTime();

        if (fromTime != null && upToTime != null)
            if (request.From != null && request.UpTo != null && request.From.Value.Date != request.UpTo.Value.Date)
                if (fromTime != null && upToTime != null && fromTime.Value != upToTime.Value)
                    if (fromTime <= upToTime)
                    {
                        // When fromTime <= upToTime, each reception's time of day must fall inside
                        // that window on every day of the range, compared at minute precision.
                        receptionQuery = receptionQuery.Where(x =>
                            EF.Functions.TimeFromParts(x.ReceptionDate.TimeOfDay.Hours,
                                x.ReceptionDate.TimeOfDay.Minutes,
                                0,
                                0,
                                0) >= fromTime);

                        if (upToTime.Value.IsFixTime())
                            receptionQuery = receptionQuery.Where(x => x.ReceptionDate.TimeOfDay <= upToTime);
                        else
                    receptionQuery = receptionQuery.Where(x =>
                            EF.Functions.TimeFromParts(x.ReceptionDate.TimeOfDay.Hours,
                                x.ReceptionDate.TimeOfDay.Minutes,
                                0,
                                0,
                                0) <= upToTime);
                    }
                    else
                    {
                        // When fromTime > upToTime the window wraps past midnight. For 22:00 to
                        // 06:00, a reception at 23:00 is kept and one at 12:00 is removed.
                        // Receptions at exactly 06:00 or 22:00 also fail this test.
                        receptionQuery = receptionQuery.Where(x =>
                            !(x.ReceptionDate.TimeOfDay >= upToTime && x.ReceptionDate.TimeOfDay <= fromTime));
                    }

        // A reception passes if at least one of its done services matches. Its other done services
        // stay loaded.
        if (request.CenterServiceDetailIds != null && request.CenterServiceDetailIds.Any())
            receptionQuery = receptionQuery.Where(x =>
                x.DoneServices.Any(d => request.CenterServiceDetailIds.Contains(d.CenterServiceDetailId)));

        // RentalDevices is used only inside the SQL filter and is not loaded by the includes.
        if (request.DeviceId is not null)
            receptionQuery = receptionQuery.Where(_ => _.RentalDevices.Any(d => d.DeviceId == request.DeviceId));

        if (request.ServiceDetailIds?.Any() == true)
        {
            receptionQuery = receptionQuery.Where(x =>
                x.DoneServices.Any(d => request.ServiceDetailIds.Contains(d.CenterServiceDetail.ServiceDetailId)));
        }

        if (request.PatientId != null)
            receptionQuery = receptionQuery.Where(x => x.PatientId == request.PatientId);

        // This keeps receptions with at least one service in the group. Later, after loading,
        // their service lists are cut down to that group.
        if (request.ServiceDetailGroupId != null)
        {
            receptionQuery = receptionQuery.Where(x => x.DoneServices.Any(d => d.CenterServiceDetail.ServiceDetail.GroupId == request.ServiceDetailGroupId)); ;
        }


        if (request.IsDelete != null)
            receptionQuery = receptionQuery.Where(x => x.IsDelete == request.IsDelete);

        if (request.ReceptionId != null)
            receptionQuery = receptionQuery.Where(x => x.Id == request.ReceptionId);

        if (request.AssistantIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x => x.AssistantId != null && request.AssistantIds.Contains(x.AssistantId.Value));

        if (request.CreatorIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x => request.CreatorIds.Contains(x.CreatorId));

        // This checks the insurance of each done service's fund, which is separate from the
        // reception-level InsuranceId filter applied above. Both conditions must hold.
        if (request.InsuranceIds?.Any() == true)
            receptionQuery =
                receptionQuery.Where(x => x.DoneServices.Any(a => a.CenterServiceDetail.InsuranceFundsId != null &&
                                                                         request.InsuranceIds.Contains(a.CenterServiceDetail.InsuranceFunds.InsuranceId)));

        if (request.SupplementInsuranceId != null)
            receptionQuery = receptionQuery.Where(x =>
                x.SupplementInsuranceId == request.SupplementInsuranceId);

        if (request.SupplementInsuranceIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x => x.SupplementInsuranceId != null && request.SupplementInsuranceIds.Contains(x.SupplementInsuranceId.Value));

        if (request.DoctorIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId != null && request.DoctorIds.Contains(u.DoctorId.Value))));

        // A reception matches if any requested organ appears on any of its done services.
        if (request.BodyOrgans?.Any() == true)
            receptionQuery = receptionQuery.Where(x => request.BodyOrgans.Any(b => x.DoneServices.Any(d => d.BodyOrgans.Any(o => o.BodyOrganId == b))));
        if (request.StatusId != null)
            receptionQuery = receptionQuery.Where(x =>
                x.DoneServices.Any(d => d.StatusId == request.StatusId));
        if (request.AnswerDate != null)
            receptionQuery = receptionQuery.Where(x => x.AnswerDate != null &&
                                                    x.AnswerDate.Value.Date == request.AnswerDate.Value.Date);

        // True needs at least one service with a NumericResult, and false needs at least one
        // without. A reception with mixed results passes either way.
        if (request.HaveResult != null)
            if (request.HaveResult.Value)
            {
                receptionQuery = receptionQuery.Where(x =>
                    x.DoneServices.Any(d => d.NumericResult != null));
            }
            else
            {
                receptionQuery = receptionQuery.Where(x => x.DoneServices.Any(d => d.NumericResult == null));
            }

        if (request.DepartmentIds?.Any() == true)
            receptionQuery = receptionQuery.Where(x =>
                x.Department != null && request.DepartmentIds.Contains(x.DepartmentId!.Value));

        if (request.ReceptionCustomId != null)
            receptionQuery = receptionQuery.Where(x => x.CustomId == request.ReceptionCustomId.Value);

        // These date-only bounds also apply when the time-precise bounds above were set, combined
        // with them by AND.
        if (request.From != null)
            receptionQuery = receptionQuery.Where(x => x.ReceptionDate.Date >= request.From.Value.Date);

        if (request.UpTo != null)
            receptionQuery = receptionQuery.Where(x => x.ReceptionDate.Date <= request.UpTo.Value.Date);

        // All the filters above run as SQL here.
        var receptions = await receptionQuery.ToListAsync();

        // The check comes before the settings lookup, so a missing report setting is reported only
        // when matching data exists.
        if (!receptions.Any()) throw new BadRequestException("اطلاعاتی جهت ایجاد گزارش یافت نشد");
        var reportBuilder = new StringBuilder();
        reportBuilder.AppendLine("<Y>");

        var counter = 1;
        // The count is the number of loaded receptions, taken before the group trimming and the
        // empty-service skip below.
        var reportHeaders = await GetReportHeaderAsync(request, receptions.Count);
        reportBuilder.AppendLine(reportHeaders).AppendLine();
        // Replaces each loaded DoneServices list with only the services in the requested group, so
        // the body lines match the group filter.
        if (request.ServiceDetailGroupId != null)
            foreach (var x in receptions)
                x.DoneServices = x.DoneServices.Where(x => x.CenterServiceDetail.ServiceDetail.GroupId == request.ServiceDetailGroupId).ToList();

        // After trimming, every reception may have lost all its services, so emptiness is checked
        // a second time.
        if (!receptions.Any(x => x.DoneServices.Any())) throw new BadRequestException("اطلاعاتی جهت ایجاد گزارش یافت نشد");
        foreach (var reception in receptions.Where(x => x.DoneServices.Any()))
        {
            reportBuilder.AppendLine("<X>");
            // counter advances only for receptions that are actually written, so SQ values run 1,
            // 2, 3 with no gaps.
            reportBuilder.AppendLine(GetPrescribeHeader(reception, counter));
            foreach (var doneService in reception.DoneServices)
                reportBuilder.AppendLine(GetPrescribeBody(doneService));
            reportBuilder.AppendLine("</X>").AppendLine();
            counter += 1;
        }

        reportBuilder.AppendLine("</Y>");
        // Encoding.UTF8.GetBytes emits no byte-order mark, so the stream holds only the report
        // text.
        return new MemoryStream(Encoding.UTF8.GetBytes(reportBuilder.ToString()));
    }

    /// <summary>
    /// Of the request, only InsuranceId, From and UpTo affect this query. Results stay in
    /// descending CreateDate order, and only pharmacy factors that have a patient are included.
    /// </summary>
    public async Task<MemoryStream> GetUsedMaterialsReportAsync(GetMunicipalityReportParams request)
    {
        var centerId = _centerService.GetCenterId();

        // The filtered ThenInclude loads only custom codes for the requested insurance, so the
        // FirstOrDefault in the sale-detail body picks a code belonging to that insurance.
        var salesQuery = _context.SaleFactors
            .Include(x => x.Insurance)
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.SaleFactorDetails)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .ThenInclude(x => x.MaterialCustomCodes.Where(c => c.InsuranceId == request.InsuranceId))
            .Include(x => x.PharmacyDoctor)
            .FilterCenter(centerId)
            .Where(x => x.InsuranceId == request.InsuranceId && x.PatientId != null && x.Pharmacy)
            .OrderByDescending(x => x.CreateDate)
            .AsSplitQuery()
            .AsNoTracking();

        // Sale dates are compared by date only. There is no time-of-day handling here.
        if (request.From.HasValue)
        {
            salesQuery = salesQuery.Where(x => x.SaleDate.Date >= request.From.Value.Date);
        }

        if (request.UpTo.HasValue)
        {
            salesQuery = salesQuery.Where(x => x.SaleDate.Date <= request.UpTo.Value.Date);
        }

        var salesMaterials = await salesQuery.ToListAsync();

        if (!salesMaterials.Any())
            throw new BadRequestException("اطلاعاتی جهت ایجاد گزارش یافت نشد");

        var reportBuilder = new StringBuilder();
        reportBuilder.AppendLine("<Y>");
        var reportHeaders = await GetReportHeaderAsync(request, salesMaterials.Count);
        // Unlike the done-service report, no blank line follows the header.
        reportBuilder.AppendLine(reportHeaders);
        var counter = 1;
        foreach (var saleFactor in salesMaterials)
        {
            reportBuilder.AppendLine("<X>");
            reportBuilder.AppendLine(GetPrescribeHeader(saleFactor, counter));
            foreach (var saleMaterial in saleFactor.SaleFactorDetails)
            {
                reportBuilder.AppendLine(GetPrescribeBody(saleMaterial));
            }
            reportBuilder.Append("</X>").AppendLine();
            counter += 1;
        }

        reportBuilder.AppendLine("</Y>");
        return new MemoryStream(Encoding.UTF8.GetBytes(reportBuilder.ToString()));
    }

    #region MethodsHelper

    /// <summary>
    /// Reads the first report setting row for the current center and throws BadRequestException if
    /// none exists. From and UpTo may be null and are passed as-is to ToMunicipalityDate. The
    /// trailing spaces inside the verbatim string are part of the output.
    /// </summary>
    private async ValueTask<string> GetReportHeaderAsync(GetMunicipalityReportParams request, int prescribesCount)
    {
        var centerId = _centerService.GetCenterId();
        var municipality = await
            _context.MunicipalityReportSetting.FilterCenter(centerId).FirstOrDefaultAsync();

        if (municipality == null) throw new BadRequestException("تنظیمات گزارش ایجاد نشده است");
        return $@"<HR>
<DC>{municipality.CenterCode}</DC>
<DN>{municipality.CenterName}</DN>
<RC>{prescribesCount}</RC>
<FD>{request.From.ToMunicipalityDate()}</FD>
<TD>{request.UpTo.ToMunicipalityDate()}</TD>
<CR>{municipality.SoftwareCreatorCode}</CR>
</HR>        ";
    }

    /// <summary>
    /// With isMaterial false, PP is ServicesCost, PS is the sum of DiffAmount and IS is the sum of
    /// InsuranceShareAmount. With true, PP and IS come from UsedMaterials and PS is 0. ND and RD
    /// both take CreateDate.
    /// </summary>
    private string GetPrescribeHeader(Reception reception, int counter, bool isMaterial = false)
    {
        var stringBuilder = new StringBuilder();
        return stringBuilder.AppendLine("<PH>")
            .Append($"<SQ>{counter}</SQ>")
            .Append($"<ND>{reception?.CreateDate.ToMunicipalityDate()}</ND>")
            .Append($"<RD>{reception?.CreateDate.ToMunicipalityDate()}</RD>")
            .Append($"<VD>{reception?.BookLetValidityDate}</VD>")
            .Append($"<PT>{GetInsuranceCode(reception?.Insurance?.Name)}</PT>")
            .Append($"<SN>{reception?.BookLetNumber}</SN>")
            .Append($"<GR>{GetGenderCode(reception?.Patient?.User?.Gender)}</GR>")
            .Append($"<RN>{reception?.BookLetPageNumber}</RN>")
            .Append($"<PG>{GetDoctorGroupCode(reception?.Doctor)}</PG>")
            .Append($"<PC>{GetDoctorMedicalCode(reception?.Doctor)}</PC>")
            .Append($"<PP>{(!isMaterial ? reception?.ServicesCost : reception?.UsedMaterials.Sum(x => x.MaterialCost))}</PP>")
            .Append($"<PS>{(!isMaterial ? reception?.DoneServices.Sum(x => x.DiffAmount) : 0)}</PS>")
            .Append($"<IS>{(!isMaterial ? reception?.DoneServices.Sum(x => x.InsuranceShareAmount) : reception?.UsedMaterials.Sum(x => x.InsuranceShareAmount))}</IS>")
            .AppendLine()
            .Append("</PH>").ToString();
    }

    /// <summary>
    /// PP and IS both carry FactorSum and PS is fixed at 0, so the whole amount is reported as the
    /// insurance share. RN follows SQ directly here, unlike in the reception header.
    /// </summary>
    private string GetPrescribeHeader(SaleFactor factor, int counter)
    {
        var stringBuilder = new StringBuilder();
        return stringBuilder.AppendLine("<PH>")
            .Append($"<SQ>{counter}</SQ>")
            .Append($"<RN>{factor.BookletPageNumber}</RN>")
            .Append($"<ND>{factor.SaleDate.ToMunicipalityDate()}</ND>")
            .Append($"<RD>{factor.SaleDate.ToMunicipalityDate()}</RD>")
            .Append($"<VD>{factor.BookletValidityDate.ToMunicipalityDate()}</VD>")
            .Append($"<PT>{GetInsuranceCode(factor?.Insurance?.Name)}</PT>")
            .Append($"<SN>{factor.BookletSerialNumber}</SN>")
            .Append($"<GR>{GetGenderCode(factor?.Patient?.User?.Gender)}</GR>")
            .Append($"<PG></PG>")//ندارد زیرا ویزیت نیست
            .Append($"<PC>{GetDoctorMedicalCode(factor?.PharmacyDoctor)}</PC>")
            .Append($"<PP>{factor.FactorSum}</PP>")
            .Append($"<PS>0</PS>")
            .Append($"<IS>{factor.FactorSum}</IS>")
            .AppendLine()
            .Append("</PH>").ToString();
    }

    /// <summary>
    /// The body is indented text. The space before &lt;/MP&gt; is emitted as part of the value.
    /// </summary>
    private string GetPrescribeBody(DoneService doneService)
    {
        return $@" <BY>
  <MH>
  <SG>{GetDoneServiceType(doneService)}</SG>
  <MG>{GetDoneServiceNationalCode(doneService)}</MG>
  <MD>{doneService.Count}</MD>
  <MP>{doneService.ServiceCost} </MP>
  <MI>{doneService.InsuranceShareAmount}</MI>
  <MS>{doneService.DiffAmount}</MS>
  </MH>
</BY>                      ";
    }

    /// <summary>
    /// Math.Round on a decimal rounds half to even, so a Count of 2.5 writes MD and MR as 2. MP is
    /// the product UnitPrice × Count, which ToRoundMoney then rounds: 1000 × 2.5 gives 2500 before
    /// rounding.
    /// </summary>
    private string GetPrescribeBody(SaleFactorDetail saleMaterial)
    {
        var stringBuilder = new StringBuilder();
        return stringBuilder.AppendLine("<BY>")
            .Append("<MH>")
            .Append($"<MG>{saleMaterial.MaterialInsuranceAmount.Material.MaterialCustomCodes?.FirstOrDefault()?.Code}</MG>")
            .Append($"<MD>{(int)Math.Round(saleMaterial.Count)}</MD>")
            .Append($"<MR>{(int)Math.Round(saleMaterial.Count)}</MR>")
            .Append($"<MP>{((decimal)saleMaterial.UnitPrice * saleMaterial.Count).ToRoundMoney()}</MP>")
            .Append($"<MI>{saleMaterial.InsuranceShareAmount}</MI>")
            .Append($"<MS>0</MS>")
            .Append("</MH>").AppendLine()
            .Append("</BY>")
            .ToString();
    }

    /// <summary>
    /// Unlike the sale-detail body, this writes no MR tag, and MP is MaterialCost as stored.
    /// </summary>
    private string GetPrescribeBody(UsedMaterial usedMaterial)
    {
        var stringBuilder = new StringBuilder();
        return stringBuilder.AppendLine("<BY>")
            .Append("<MH>")
            .Append($"<MG>{usedMaterial.MaterialInsuranceAmount.Material.MaterialCustomCodes?.FirstOrDefault()?.Code}</MG>")
            .Append($"<MD>{(int)Math.Round(usedMaterial.Count)}</MD>")
            .Append($"<MP>{usedMaterial.MaterialCost}</MP>")
            .Append($"<MI>{usedMaterial.InsuranceShareAmount}</MI>")
            .Append($"<MS>0</MS>")
            .Append("</MH>").AppendLine()
            .Append("</BY>")
            .ToString();
    }

    /// <summary>
    /// The substring checks run in order and the first match wins. A null, empty or unmatched name
    /// yields an empty tag value.
    /// </summary>
    private string GetInsuranceCode(string insuranceName)
    {
        if (string.IsNullOrEmpty(insuranceName))
            return string.Empty;
        if (insuranceName.Contains("تامین"))
            return "103";
        if (insuranceName.Contains("مسلح"))
            return "104";
        if (insuranceName.Contains("درمانی"))
            return "105";

        return string.Empty;
    }

    /// <summary>
    /// A null MunicipalityDoctorCode falls back to PublicClinics, and the enum is written as its
    /// integer value.
    /// </summary>
    private string GetDoctorGroupCode(Doctor doctor)
    {
        return ((int)(doctor.MunicipalityDoctorCode ?? MunicipalityDoctorGroup.PublicClinics)).ToString();
    }

    /// <summary>
    /// Replace removes every occurrence of the six zeros, not only the leading one, so "000000123"
    /// becomes "123".
    /// </summary>
    private string GetDoctorMedicalCode(Doctor doctor)
    {
        if (doctor.MedicalSystemCode.StartsWith("000000"))
            return doctor.MedicalSystemCode.Replace("000000", "").Trim();
        return doctor.MedicalSystemCode;
    }

    /// <summary>
    /// A null gender counts as Male and yields "1". Any other gender yields "0".
    /// </summary>
    private string GetGenderCode(Gender? gender)
    {
        if ((gender ?? Gender.Male) == Gender.Male)
        {
            return "1";
        }

        return "0";
    }

    /// <summary>
    /// A title containing the given word yields "21", and every other title yields "22".
    /// </summary>
    private string GetDoneServiceType(DoneService doneService)
    {
        if (doneService.CenterServiceDetail.ServiceDetail.Title.Contains("ویزیت"))
        {
            return "21";
        }

        return "22";
    }

    private string GetDoneServiceNationalCode(DoneService doneService)
    {
        return doneService.CenterServiceDetail.ServiceDetail.NationalCode;
    }
    #endregion
}
