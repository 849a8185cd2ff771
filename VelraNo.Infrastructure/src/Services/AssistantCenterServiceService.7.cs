using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using VelraNo.Application.DTOs.Requests.Contact;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantCenterServiceService : IAssistantCenterServiceService, IScopedDependency
{
}
