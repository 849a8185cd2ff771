/*
 * Builds the laboratory detail view for one reception of the current center. It loads the
 * reception in one read-only query, together with its patient, both doctors, its done services and
 * each service's test definition, then maps the header fields. It groups the done services by test
 * group, sorts each group's tests by print order and sorts the groups by group order. GetStatus
 * returns the reception lab statuses held by LaboratoryHelper.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Persistence.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DNTPersianUtils.Core;
namespace VelraNo.Infrastructure.Services;

public partial class LaboratoryReportService : ILaboratoryReportService, IScopedDependency
{
    #region GetReceptionInfo

    public async Task<GetLaboratoryByIdResponse> GetDetailAsync(int receptionId)
    {
        // The center id feeds FilterCenter, so a reception id belonging to another center finds
        // nothing and ends in the not-found error below.
        var centerId = _centerService.GetCenterId();

        // AsSplitQuery runs a separate SQL query for each included collection, so the many
        // DoneServices includes do not multiply into one huge joined row set. AsNoTracking fits
        // because the entities are only read and mapped. The filtered includes load Unit and
        // DefaultResult only for childless services that are shown in the lab report.
        var reception = await _context.Receptions
            .FilterCenter(centerId)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.ExternalDoctor)
            .Include(x => x.DoneServices).ThenInclude(x => x.CenterServiceDetail.ServiceDetail.ServiceDetailGroup)
            .Include(x => x.DoneServices).ThenInclude(x => x.CenterServiceDetail.ServiceDetail.LabKit.LabNormalValues)
            .Include(x => x.DoneServices).ThenInclude(x => x.CenterServiceDetail.ServiceDetail.LabNormalValues)
            .Include(x => x.DoneServices.Where(d => !d.CenterServiceDetail.ServiceDetail.Child.Any() && d.CenterServiceDetail.ServiceDetail.ShowInLabReport))
            .ThenInclude(x => x.CenterServiceDetail.ServiceDetail.Unit)
            .Include(x => x.DoneServices.Where(d => !d.CenterServiceDetail.ServiceDetail.Child.Any() && d.CenterServiceDetail.ServiceDetail.ShowInLabReport))
            .ThenInclude(x => x.CenterServiceDetail.ServiceDetail.DefaultResult)
            .Include(x => x.DoneServices)
            .Include(x => x.Patient.Insurance)
            .Include(x => x.ReasonForReference)
            .AsNoTracking()
            .AsSplitQuery()
            .FirstOrDefaultAsync(x => x.Id == receptionId);

        // A missing id and an id from another center both end here, as a BadRequestException
        // rather than a null result.
        if (reception is null)
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        GetLaboratoryByIdResponse response = new GetLaboratoryByIdResponse
        {
            Info = new GetLaboratoryByIdResponse.ReceptionInfo
            {
                ExternalDoctorFullName = reception.ExternalDoctor?.FirstName + ' ' + reception.ExternalDoctor?.LastName,
                PatientFullName = reception.Patient.User.FirstName + ' ' + reception.Patient.User.LastName,
                DoctorFullName = reception.Doctor.User.FirstName + ' ' + reception.Doctor.User.LastName,
                PatientGender = reception.Patient.User.Gender,
                ReceptionCustomId = reception.CustomId ?? default,
                PatientAge = reception.Patient.User.BirthDate?.GetAge(),
                ReceptionDate = reception.ReceptionDate,
                PatientPicture = GetPatientAvatar(reception.Patient),
                PatientNationalCode = reception.Patient.User.NationalCode,
                PatientPhone = string.IsNullOrWhiteSpace(reception.Patient.SmsPhone) == false
                    ? reception.Patient.SmsPhone
                    : reception.Patient.User.Mobile,
                PatientInsuranceId = reception.Patient?.InsuranceId,
                PatientInsuranceName = reception.Patient?.Insurance?.Name,
                PatientId = reception.PatientId,
                AnswerDate = reception.AnswerDate,
                StatusId = reception.StatusId,
                ReasonForReference= reception.ReasonForReference?.Title,
            }
        };

        var doneServices = reception.DoneServices;

        // The key pairs GroupId with the group name. When no group is loaded, Name is null, and
        // those services still split into separate groups by GroupId.
        var grouped = doneServices.GroupBy(x => new
        {
            x.CenterServiceDetail.ServiceDetail.GroupId,
            x.CenterServiceDetail.ServiceDetail.ServiceDetailGroup?.Name
        }).ToList();

        foreach (var group in grouped)
        {
            var g = new GetLaboratoryByIdResponse.TestGroup
            {
                Id = group.Key.GroupId,
                Name = group.Key?.Name,
                Order = group.FirstOrDefault()?.CenterServiceDetail?.ServiceDetail?.ServiceDetailGroup?.Order ?? 1
            };
            foreach (var groupItem in group)
            {
                var test = new GetLaboratoryByIdResponse.Test
                {
                    DoneServiceId = groupItem.Id,
                    Name = groupItem.CenterServiceDetail.ServiceDetail.GetName(),
                    NumericResult = groupItem.NumericResult,
                    ResultText = groupItem.ResultText,
                    NormalRange = groupItem.CenterServiceDetail.ServiceDetail.GetNormalRangeText
                        (groupItem.Reception.Patient.User),
                    Unit = groupItem.CenterServiceDetail.ServiceDetail.Unit?.Name,
                    StatusId = groupItem.StatusId,
                    Status = groupItem.StatusId.GetDisplayName(),
                    StatusColor = LaboratoryHelper.GetLabTestColor(groupItem.StatusId),
                    StatusComment = groupItem.StatusComment,
                    Comment = groupItem.Comment,
                    Readonly = groupItem.CenterServiceDetail.HasFormula,
                    OutOfRange = groupItem.IsResultOutOfRange(),
                    PrintOrder = groupItem.CenterServiceDetail.ServiceDetail.PrintOrder,
                    DefaultResult = groupItem.CenterServiceDetail.ServiceDetail?.DefaultResult?.Value,
                    SepasInfo = groupItem.CenterServiceDetail.ServiceDetail.SepasInfo
                };

                g.Tests.Add(test);
            }

            // OrderBy is a stable sort, so tests with equal PrintOrder keep the order in which
            // they appear in DoneServices.
            g.Tests = g.Tests.OrderBy(x => x.PrintOrder).ToList();

            response.Groups.Add(g);
        }

        // Groups with equal Order likewise keep the order in which GroupBy first met them.
        response.Groups = response.Groups.OrderBy(x => x.Order).ToList();

        return response;
    }

    /// <summary>
    /// The patient's picture, or the default avatar for their gender when they have none.
    /// </summary>
    private static string GetPatientAvatar(Patient patient) => patient.User.Picture.RenderAvatar(patient.User.Gender);

    #endregion

    #region ReceptionLaboratoryStatus

    /// <summary>
    /// Returns LaboratoryHelper.ReceptionStaus as it is, with no database read and no center
    /// filter.
    /// </summary>
    public IReadOnlyCollection<LaboratoryHelper.LabTestStatusModel> GetStatus()
    {
        return LaboratoryHelper.ReceptionStaus;
    }

    #endregion
}
