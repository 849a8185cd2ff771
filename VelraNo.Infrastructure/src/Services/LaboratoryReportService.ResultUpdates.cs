using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Web;
using AutoMapper;
using DNTPersianUtils.Core;
using Dapper;
using DNTCommon.Web.Core;
using DocumentFormat.OpenXml.Office2013.Word;
using DocumentFormat.OpenXml.Spreadsheet;
using HtmlAgilityPack;
using HtmlToOpenXml;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.ReceptionResult;
using VelraNo.Application.DTOs.Requests.ServiceDetailGroup;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.License;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using IDbConnection = Microsoft.Data.SqlClient.SqlConnection;

namespace VelraNo.Infrastructure.Services;

public partial class LaboratoryReportService : ILaboratoryReportService, IScopedDependency
{
    #region UpdateDoneServiceResults
    /// <summary>
    /// Recalculates the formula-based results of one reception after its results have been entered.
    /// </summary>
    private async Task UpdateFormulaDoneServicesAsync(int receptionId)
    {
        var formulaResults = await SearchFormulaDoneServicesAsync(receptionId);
        // The property pattern fails for both null and an empty list, so no update call is made
        // when the reception has no formula results.
        if (formulaResults is {Count : > 0})
        {
            // All formula results of the reception are recalculated in a single call with their
            // DoneServiceIds.
            await this.UpdateDoneServiceResultAsync(formulaResults.Select(x=>x.DoneServiceId).ToList());
        }
    }

    private async Task ValidateDifferentialResultAsync(UpdateDoneServiceResultDto request)
    {
        // The reception is not on the request DTO, so the done service is loaded first to get its
        // ReceptionId, the request that its results belong to.
        var doneService = await _doneServiceRepository.GetWithReception(request.DoneServiceId);
        var differentialResults = await _doneServiceRepository.AnyDifferentialResultAsync(doneService.ReceptionId);
        // Runs only when the reception has differential results; otherwise the method returns
        // without updating anything.
        if (differentialResults.All(x=> x.ReceptionId != doneService.ReceptionId)) return;
        // Recalculates every differential result of the reception, not just the one that changed.
        await this.UpdateDifferentialResultAsync(differentialResults.Select(x=>x.ReceptionId).ToList());
    }
    #endregion
}
