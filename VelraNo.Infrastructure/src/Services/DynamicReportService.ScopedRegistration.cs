using DNTPersianUtils.Core;
using DocumentFormat.OpenXml.Office2010.Excel;
using DocumentFormat.OpenXml.Wordprocessing;
using HtmlAgilityPack;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using MoreLinq;
using VelraNo.Application.Constants;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Application.Enums.Common;
using VelraNo.Application.Enums.Reception;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Domain.Views;
using VelraNo.Persistence.Context;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using System.Linq.Expressions;
using System.Transactions;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Implementing IScopedDependency registers this service with a per-request lifetime, so one
/// instance serves a whole request. A singleton must not take it as a dependency, because the
/// singleton would keep one instance alive past its request.
/// </summary>
public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
}
