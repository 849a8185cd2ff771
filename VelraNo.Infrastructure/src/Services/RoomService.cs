/*
 * Runs create, read, update and delete operations on rooms, plus two lookup helpers. Creating a
 * room also registers a custom id for it inside one database transaction, so the room is saved
 * only if that step succeeds. Updates and deletes look the room up by Id and throw a
 * BadRequestException when it is missing. Listing filters rooms through their department's clinic
 * and office.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Room;
using VelraNo.Application.DTOs.Responses.Room;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;
public class RoomService (ApplicationDbContext context, IMapper mapper , ICustomIdService customIdService) : IRoomService , IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICustomIdService _customIdService = customIdService;

    public async Task<Room> AddAsync(CreateRoomDto createRoomDto)
    {
        Ensure.ArgumentNotNull(createRoomDto, nameof(createRoomDto));
        // The room and its custom id share this transaction. If either step throws, the
        // transaction is disposed without a commit and is rolled back.
        var transaction = await _context.Database.BeginTransactionAsync();
        try
        {
            var data = _mapper.Map<Room>(createRoomDto);
            _context.Rooms.Add(data);
            // Saving first makes the database generate data.Id, which the custom id call needs.
            await _context.SaveChangesAsync();
            await _customIdService.AddNewRoomCustomIdAsync(new GetCustomIdObj(data.Id));    
            await transaction.CommitAsync();
            return data;    
        }
        finally
        {
            if (transaction != null)
            {
                await transaction.DisposeAsync();
            }
        }
    }

    public async Task UpdateAsync(UpdateRoomDto updateRoomDto)
    {
        Ensure.ArgumentNotNull(updateRoomDto, nameof(updateRoomDto));
        // The room is tracked, so mapping onto it below marks the changed properties for
        // SaveChangesAsync.
        var room = await _context.Rooms.FirstOrDefaultAsync(x => x.Id == updateRoomDto.Id);
        if (room == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }
        _mapper.Map(updateRoomDto,room);
        await _context.SaveChangesAsync();

    }
    public async Task<IEnumerable<GetRoomResponse>> GetAsync(BaseCenterDto baseCenterDto, int? departmentId)
    {
        Ensure.ArgumentNotNull(baseCenterDto, nameof(baseCenterDto));

        // Rooms must belong to a department whose clinic and office both match the request.
        // AsSplitQuery loads the department in a separate SQL query.
        IQueryable<Room> query = _context.Rooms.Include(x => x.Department)
                                               .Where(x => x.Department.ClinicId == baseCenterDto.ClinicId && x.Department.OfficeId == baseCenterDto.OfficeId)
                                               .AsSplitQuery()
                                               .AsNoTracking();
        // With no department id given, rooms from every matching department are returned.
        if (departmentId != null)
        {
            query = query.Where(x => x.DepartmentId == departmentId);
        }

       var rooms = await query.ToListAsync();
       
        return _mapper.Map<IEnumerable<GetRoomResponse>> (rooms);
    }

    public async Task DeleteAsync(int? id)
    {
        // A null id matches no room, so the call throws the same not-found exception.
        var data = await _context.Rooms.FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }
        _context.Rooms.Remove(data);
        await _context.SaveChangesAsync();
    }

    public IEnumerable<SelectListItemDto> GetRoomTypes()
    {
        // Each RoomType value becomes an item whose Id is its integer value and whose Title is its
        // display name.
        return ((RoomType[])Enum.GetValues(typeof(RoomType)))
                    .Cast<int>()
                    .Select(p => new SelectListItemDto
                    {
                        Id = p,
                        Title = ((RoomType)p).GetDisplayName()
                    })
                    .ToList();
    }

    public async Task<bool> IsExist(int roomId)
    {
        return await _context.Rooms.AnyAsync(x => x.Id == roomId);
    }

}
