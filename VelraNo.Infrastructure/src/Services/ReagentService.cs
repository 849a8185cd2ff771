/*
 * Keeps reagent records for one clinic and office center, each tied to a user account found by
 * national code. Add and update look the user up by national code and create one through
 * IUserService when none exists. Add also gives the new reagent a CustomId numbered within its
 * center. Most queries narrow reagents to the caller's center through _centerService.GetCenterId()
 * and FilterCenter, but GetAsync takes its center from its argument. A reagent that any reception
 * points to can't be deleted.
 */
using AutoMapper;
using AutoMapper.Internal;
using DocumentFormat.OpenXml.InkML;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Reagent;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Reagent;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;
    /// <summary>
    /// Registered as a scoped dependency, so each scope gets its own instance sharing that scope's
    /// ApplicationDbContext.
    /// </summary>
    public class ReagentService : IReagentService, IScopedDependency
    {
        #region Fields

        private readonly ApplicationDbContext _context;
        private readonly IUserService _userService;
        private readonly ICenterService _centerService;


        #endregion

        #region Ctor
        public ReagentService(ApplicationDbContext context, IUserService userService, ICenterService centerService)
        {
            _context = context;
            _userService = userService;
            _centerService = centerService;
        }
        #endregion

        #region Services

        public async Task<Reagent> AddAsync(AddReagentDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            var data = new Domain.Entities.Reagent()
            {
                ClinicId = request.ClinicId,
                OfficeId = request.OfficeId,
                NationalCode = request.NationalCode,
                PhoneNumber = request.PhoneNumber,
            };

            // The user lookup covers all users, not just this center, so a person registered
            // elsewhere is reused rather than duplicated.
            var ExistingUser = await _context.Users.FirstOrDefaultAsync(d => d.NationalCode == request.NationalCode);
            var centerBaseDto = _centerService.GetCenterId();
            // The duplicate check is limited to the current center, so the same national code may
            // have a reagent in several centers.
            var existingReagent = await _context.Reagents.FilterCenter(centerBaseDto)
                .FirstOrDefaultAsync(d => d.User.NationalCode == request.NationalCode);

            if (ExistingUser == null)
            {
                // The generated password is 16 random bytes as hex, giving a 32-character string
                // the caller never receives.
                var user = await _userService.AddAsync(new UserForCreateDto()
                {
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    NationalCode = request.NationalCode,
                    PhoneNumber = request.PhoneNumber,
                    Mobile = request.PhoneNumber,
                    UserName = request.NationalCode,
                    Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                    Email = request.Email
                });
                // The number is taken before the reagent is added, so the new row isn't part of
                // the maximum it reads.
                data.CustomId = await GetNewCustomtIdAsync();
                data.UserId = user.Id;
                _context.Reagents.Add(data);
                await _context.SaveChangesAsync();
            }
            else
            {
                if (existingReagent == null)
                {
                    data.CustomId = await GetNewCustomtIdAsync();
                    data.UserId = ExistingUser.Id;
                    _context.Reagents.Add(data);
                    await _context.SaveChangesAsync();
                }
                else
                {
                    // Reached only when both the user and a reagent for that national code already
                    // exist in this center.
                    throw new BadRequestException("اطلاعات تکراری است");
                }
            }
            // After SaveChangesAsync the returned entity carries its saved Id as well as CustomId
            // and UserId.
            return data;
        }


        public async Task UpdateAsync(UpdateReagentDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            var centerBaseDto = _centerService.GetCenterId();
            // The center filter means an Id from another center is reported as not found, not
            // edited.
            var data = await _context.Reagents.FilterCenter(centerBaseDto)
                .FirstOrDefaultAsync(x => x.Id == request.Id);

            if (data == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            var ExistingUser = await _context.Users.FirstOrDefaultAsync(d => d.NationalCode == request.NationalCode);

            if (ExistingUser == null)
            {
                await _userService.AddAsync(new UserForCreateDto()
                {
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    NationalCode = request.NationalCode,
                    PhoneNumber = request.PhoneNumber,
                    Mobile = request.PhoneNumber,
                    UserName = request.NationalCode,
                    Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                    Email = request.Email
                });
            }
            // These fields are written on the reagent row itself. GetAsync shows them only when
            // the reagent has no linked User.
            data.FirstName = request.FirstName;
            data.LastName = request.LastName;
            data.NationalCode = request.NationalCode;
            data.PhoneNumber = request.Phone;
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<GetReagentResponse>> GetAsync(BaseCenterDto baseCenterDto)
        {
            Ensure.ArgumentNotNull(baseCenterDto, nameof(baseCenterDto));
            // The center comes from the argument, not from _centerService, so the caller decides
            // which clinic and office are listed.
            return await _context.Reagents.Include(x => x.User)
                .Where(x => x.ClinicId == baseCenterDto.ClinicId && x.OfficeId == baseCenterDto.OfficeId)
             .Select(x => new GetReagentResponse()
             {
                 Id = x.Id,
                 FirstName = x.User != null ? x.User.FirstName : x.FirstName,
                 LastName = x.User != null ? x.User.LastName : x.LastName,
                 CreateDate = x.CreateDate,
                 NationalCode = x.User != null ? x.User.NationalCode : x.NationalCode,
                 Phone = x.User != null ? x.User.PhoneNumber : x.PhoneNumber
             }).ToListAsync();
        }


        public async Task DeleteAsync(int id)
        {
            var centerBaseDto = _centerService.GetCenterId();
            var data = await _context.Reagents.FilterCenter(centerBaseDto)
                .Include(x => x.Receptions).FirstOrDefaultAsync(x => x.Id == id);
            if (data == null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            // The null-conditional and == true treat a null collection the same as an empty one,
            // so deletion goes ahead in both cases.
            if (data.Receptions?.Any() == true)
            {
                throw new BadRequestException("اطلاعات این شخص در برنامه استفاده شده است و قابل حذف نمی باشد");
            }
            _context.Reagents.Remove(data);
            await _context.SaveChangesAsync();
        }

        public async Task<bool> IsExistsAsync(int reagentId)
        {
            // No center filter here, so a reagent Id from any center counts as existing;
            // AsNoTracking skips change tracking for this read-only check.
            return await _context.Reagents.AsNoTracking().AnyAsync(x => x.Id == reagentId);
        }
        #endregion

        #region Privates
        /// <summary>
        /// CustomId numbers are separate for each center: the highest current value plus one. For
        /// example, if the top is 41 the result is 42, and a center with no reagents starts at 1.
        /// </summary>
        public async Task<int> GetNewCustomtIdAsync()
        {
            var centerBaseDto = _centerService.GetCenterId();
            int? lastCustomId = (await _context.Reagents.FilterCenter(centerBaseDto).OrderByDescending(x => x.CustomId).FirstOrDefaultAsync())?.CustomId;

            return lastCustomId == null ? 1 : (lastCustomId.Value + 1);
        }
        #endregion

    }
