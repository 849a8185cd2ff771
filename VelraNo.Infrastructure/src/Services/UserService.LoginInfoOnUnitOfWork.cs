/*
 * Builds the login response for a user from the user entity and data read through the unit of
 * work. SMS panel credentials from the parameter repository are always filled in. For a known
 * user, a UserTypesDto is added according to the user's type, and two of the types also get their
 * department data. The mapper, unit of work and HTTP context accessor passed to the constructor
 * are shared by the methods of this partial class.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    public partial class UserService : IUserService, IScopedDependency
    {
        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public UserService(IMapper mapper, IUnitOfWork unitOfWork, IHttpContextAccessor httpContextAccessor)
        {
            _mapper = mapper;
            _unitOfWork = unitOfWork;
            _httpContextAccessor = httpContextAccessor;
        }

        #region For Login

        /// <summary>
        /// Returns the response even when user is null, and throws for a user type it does not
        /// handle.
        /// </summary>
        public async Task<UserInfoForLoginResponse> GetUserInfoForLoginAsync(User user)
        {
            // The credentials are read before the null check, so a null user still gets them. Each
            // credential property awaits its own repository call, so the parameter lookup runs
            // twice.
            var result = new UserInfoForLoginResponse
            {
                Id = user?.Id ?? default,
                UserName = user?.UserName,
                SmsPanelUserName = (await _unitOfWork.ParameterSetValueRepository.GetSmsPanelUserNamePassWordAsync())
                    .userName,
                SmsPanelPassWord = (await _unitOfWork.ParameterSetValueRepository.GetSmsPanelUserNamePassWordAsync())
                    .passWord,
            };

            // With no user, Id keeps its type's default and UserName and UserTypesDto stay null.
            if (user == null) return result;

            switch (user.UserType)
            {
                case UserType.مدیر:
                    // Each of the three cases sets DepartmentType to بخش, whatever the user's
                    // type.
                    result.UserTypesDto = new UserTypesDto
                    {
                        Id = user.Id,
                        DepartmentType = DepartmentType.بخش,
                        FullName = user.FullName,
                        UserType = user.UserType,
                        DepartmentId = (await _unitOfWork.DepartmentUserRepository.GetByUserIdAsync(
                            userId: user.Id,
                            spec: _mapper.ConfigurationProvider.ExpressionBuilder.GetMapExpression<DepartmentUser,
                                UserDepartmentDto>())).DepartmentId,
                        DepartmentName = (await _unitOfWork.DepartmentUserRepository.GetByUserIdAsync(
                            userId: user.Id,
                            spec: _mapper.ConfigurationProvider.ExpressionBuilder.GetMapExpression<DepartmentUser,
                                UserDepartmentDto>())).DepartmentName,
                    };

                    break;

                // This type gets no department fields, so DepartmentId and DepartmentName keep
                // their defaults.
                case UserType.ادمین:
                    result.UserTypesDto = new UserTypesDto
                    {
                        Id = user.Id,
                        DepartmentType = DepartmentType.بخش,
                        FullName = user.FullName,
                        UserType = user.UserType,
                    };
                    break;
                // This case fills the DTO the same way as the مدیر case, including both department
                // lookups.
                case UserType.پرسنل:
                    result.UserTypesDto = new UserTypesDto
                    {
                        Id = user.Id,
                        DepartmentType = DepartmentType.بخش,
                        FullName = user.FullName,
                        UserType = user.UserType,
                        DepartmentId = (await _unitOfWork.DepartmentUserRepository.GetByUserIdAsync(
                            userId: user.Id,
                            spec: _mapper.ConfigurationProvider.ExpressionBuilder.GetMapExpression<DepartmentUser,
                                UserDepartmentDto>())).DepartmentId,
                        DepartmentName = (await _unitOfWork.DepartmentUserRepository.GetByUserIdAsync(
                            userId: user.Id,
                            spec: _mapper.ConfigurationProvider.ExpressionBuilder.GetMapExpression<DepartmentUser,
                                UserDepartmentDto>())).DepartmentName,
                    };
                    break;
                // Any UserType other than مدیر, ادمین and پرسنل fails the whole login info, so a
                // new enum member needs its own case here.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }

        #endregion
    }
}
