using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DefaultChatMessages;
using VelraNo.Application.DTOs.Requests.Message;
using VelraNo.Application.DTOs.Responses.Message;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class MessageService : IMessageService, IScopedDependency
{
    #region Constructors

    public MessageService(ApplicationDbContext context, IMapper mapper, IHttpContextAccessor httpContextAccessor)
    {
        _context = context;
        _mapper = mapper;
        _httpContextAccessor = httpContextAccessor;
    }

    #endregion

    #region Methods

    /// <summary>
    /// دریافت پیام‌ها
    /// </summary>
    public async Task<IEnumerable<GetMessagesResponse>> GetMessagesAsync(int receiverId)
    {
        var senderId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();
        var messages = await _context.Messages
            .Include(x => x.Receiver)
            .Include(x => x.Sender)
            .Where(x => (x.ReceiverId == receiverId && x.SenderId == senderId) || (x.ReceiverId == senderId && x.SenderId == receiverId))
            .OrderBy(x => x.CreateDate)
            .AsNoTracking()
            .ToListAsync();
        return _mapper.Map<IEnumerable<GetMessagesResponse>>(messages);
    }

    /// <summary>
    /// افزودن پیام
    /// </summary>
    public async Task<GetMessagesResponse> AddMessageAsync(AddMessageDto addMessageDto)
    {
        Ensure.ArgumentNotNull(addMessageDto, nameof(addMessageDto));
        var data = _mapper.Map<Message>(addMessageDto);
        // The sender is always overwritten with the current user, so the DTO cannot set who sent
        // the message.
        data.SenderId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();
        await _context.Messages.AddAsync(data);
        await _context.SaveChangesAsync();
        // The message is read back after saving, using the Id assigned on save, so that Receiver
        // and Sender are loaded for the response mapping.
        var message = await _context.Messages
            .Include(x => x.Receiver)
            .Include(x => x.Sender)
            .FirstOrDefaultAsync(x => x.Id == data.Id);
        return _mapper.Map<GetMessagesResponse>(message);
    }


    /// <summary>
    /// دریافت کاربران برای نمایش در لیست گفت و گو
    /// </summary>
    public async Task<IEnumerable<GetChatUsersResponse>> GetChatUsersAsync(int? clinicId, int? officeId)
    {
        var result = await _context.DoctorDepartments
            .Include(x => x.Doctor.User.UserTypes)
            .Where(x => x.Department.ClinicId == clinicId && x.Department.OfficeId == officeId && !x.IsDelete)
            .Select(x => x.Doctor.User).AsNoTracking().ToListAsync();

        // users is the same list instance as result, so the AddRange calls below append to the
        // doctors list.
        var users = result;
        users.AddRange(await _context.AssistantDepartments
           .Include(x => x.Assistant.UserTypes)
           .Where(x => x.Department.ClinicId == clinicId && x.Department.OfficeId == officeId && !x.IsDelete)
           .Select(x => x.Assistant).AsNoTracking().ToListAsync());

        users.AddRange(await _context.SecretaryDepartments
            .Include(x => x.Secretary.UserTypes)
            .Where(x => x.Department.ClinicId == clinicId && x.Department.OfficeId == officeId && !x.IsDelete)
            .Select(x => x.Secretary).AsNoTracking().ToListAsync());

        // A user linked through several roles or departments appears once; GroupBy keeps the first
        // occurrence, which is the doctor entry when present, because the doctors were added
        // first. The avatar is built from the picture, gender and user type ids.
        return users.GroupBy(x => x.Id).Select(g => g.First()).Select(x => new GetChatUsersResponse()
        {
            Id = x.Id,
            FullName = x.FirstName + " " + x.LastName,
            Picture = x.Picture.RenderAvatar(x.Gender, x.UserTypes.Select(a => a.UserTypeId).ToList())
        }).ToList();

    }

    public async Task<DefaultChatMessage> AddDefaultChatMessageAsync(AddDefaultMessageDto addDefaultMessageDto)
    {
        Ensure.ArgumentNotNull(addDefaultMessageDto, nameof(addDefaultMessageDto));
        var userId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();
        // The saved message is owned by the current user, not by any id in the DTO.
        var message = new DefaultChatMessage()
        {
            UserId = userId,
            Text = addDefaultMessageDto.Text
        };

        await _context.DefaultChatMessages.AddAsync(message);
        await _context.SaveChangesAsync();
        return message;
    }

    public async Task<IEnumerable<DefaultMessageDto>> GetDefaultMessagesAsync()
    {
        var userId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();

        return await _context.DefaultChatMessages
            .Where(x => x.UserId == userId)
            .Select(x => new DefaultMessageDto()
            {
                Text = x.Text,
                Id = x.Id,
            }).AsNoTracking().ToListAsync();

    }

    public async Task DeleteDefaultMessagesAsync(int id)
    {
        var userId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();
        // Matching on both id and owner means another user's message id gets the same not-found
        // error as a missing one.
        var item = await _context.DefaultChatMessages
            .FirstOrDefaultAsync(x => x.Id == id && x.UserId == userId);

        if (item == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _context.DefaultChatMessages.Remove(item);
        await _context.SaveChangesAsync();
    }

    public async Task UpdateDefaultMessagesAsync(DefaultMessageDto defaultMessageDto)
    {
        var userId = _httpContextAccessor.HttpContext!.User.Identity!.GetUserId();
        var item = await _context.DefaultChatMessages
            .FirstOrDefaultAsync(x => x.Id == defaultMessageDto.Id && x.UserId == userId);

        if (item == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }
        // Only Text is changed; the DTO's Id serves just to locate the row, and change tracking
        // writes the new text on save.
        item.Text = defaultMessageDto.Text;
        await _context.SaveChangesAsync();

    }

    #endregion

    #region Fields
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IHttpContextAccessor _httpContextAccessor;

    #endregion
}
