// The namespaces that the files of parts 002 to 007 use without a using directive.
global using System.ComponentModel.DataAnnotations;
global using AutoMapper;
global using Microsoft.EntityFrameworkCore;
global using VelraNo.Application.Contracts.Services;
global using VelraNo.Application.Contracts.Services.Common;
global using VelraNo.Domain.Entities;
global using VelraNo.Shared.AppEnums;
global using AppEnums = VelraNo.Shared.AppEnums;
global using VelraNo.Persistence.DataContext;
global using VelraNo.Persistence.Extensions;
global using VelraNo.Application.Helpers;
global using VelraNo.Application.Exceptions;
global using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
