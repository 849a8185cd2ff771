using VelraNo.Application.Constants;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using AutoMapper.QueryableExtensions.Impl;
using DNTCommon.Web.Core;
using VelraNo.Domain.Entities.FacilityInfo;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorCenterService : IDoctorCenterService, IScopedDependency
{
}
