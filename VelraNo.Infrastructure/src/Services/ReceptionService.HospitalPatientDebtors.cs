/*
 * Builds a paged list of patient debtors from the injected hospital service's records. The
 * patient-type filter runs in the database query. The rows are then loaded into memory, kept only
 * at status zero, passed through GetIndividualFinance, sorted newest first and mapped with
 * AutoMapper before paging.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTPersianUtils.Core;
using HtmlToOpenXml;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services.Patient;
using VelraNo.Application.DTOs.Common;
using VelraNo.Application.DTOs.Requests.ConPatientoller.Patient;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.Visit;
using VelraNo.Application.DTOs.Responses.BedTransferDetail;
using VelraNo.Application.DTOs.Responses.Barden;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.Hospital;
using VelraNo.Application.DTOs.Responses.MainFormula;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.PatientConsultation;
using VelraNo.Application.DTOs.Responses.PatientDocs;
using VelraNo.Application.DTOs.Responses.PatientInformation;
using VelraNo.Application.DTOs.Responses.PatPayment;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.TransferDetail;
using VelraNo.Application.Extensions;
using VelraNo.Application.Wrappers;
using VelraNo.Domain.Aggregate;
using VelraNo.Domain.Aggregate.ReceptionSolution;
using VelraNo.Domain.BaseEntityHelper.Aggregate;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Context;
using VelraNo.PersianDateTime;
using VelraNo.Resources;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Services.Utilities;
using Jalbetec.Shared.Constants;
using VelraNo.Shared.ExtensionMethods;
using VelraNo.Shared.Utilities;
using RestSharp;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionService : IReceptionService, IScopedDependency
{
    public async Task<PagedList<PatienDebtorstListResponse>> GetListPatientDebtors(
        SearchDebtorPatientDto searchPatient)
    {
        // The caller's page size is overwritten, so one page holds up to 10000 rows whatever was
        // requested; PageNumber still comes from the request.
        searchPatient.PageSize = 10000;
        var query = _parsiHosService.Query(true);

        // A null PatType becomes the character with code 10 before comparison. Outpatients keep
        // rows whose MediTemp is not 1 and whose CourseId is missing or positive; CourseId 0 is
        // dropped, null or 7 kept.
        if ((char)(searchPatient.PatType ?? 10) == PatType.OutPatient)
            query = query.Where(a =>
              a.MediTemp != 1 &&
               (a.CourseId.HasValue == false || a.CourseId > 0));

        // Hospitalization checks MediTemp only, with no CourseId condition.
        if ((char)(searchPatient.PatType ?? 10) == PatType.Hospitalization)
            query = query.Where(a => a.MediTemp != 1);
        // From here on, filtering, ordering and projection run on the loaded list in memory.
        var result = await query.ToListAsync(CancellationToken.None);

        // AsQueryable wraps the in-memory rows so the queryable extension and ProjectTo can be
        // applied.
        var reFunc = result.Where(a => a.Status == 0).AsQueryable().GetIndividualFinance();

        var pageUser = await reFunc
            .OrderByDescending(a => a.Date)
            .ProjectTo<PatienDebtorstListResponse>(_mapper.ConfigurationProvider)
            .ToPagedListAsync(searchPatient.PageNumber, searchPatient.PageSize);

        return pageUser;
    }
}
