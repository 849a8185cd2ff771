/*
 * Manages contact groups and the contacts inside them through ApplicationDbContext, with
 * AutoMapper turning request DTOs into entities and entities back into DTOs. Each write either
 * creates an entity or loads a tracked one, applies the mapped values and calls SaveChangesAsync
 * once. List queries read without tracking and are scoped by office and clinic ids, with an
 * optional name substring filter. Lookups that find nothing throw BadRequestException, except the
 * custom-id lookup. Creating a contact runs inside a database transaction, so the contact row and
 * its custom id registered through ICustomIdService are committed together.
 */
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using VelraNo.Services.Dto.Requests;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities.Contact;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.Contact;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.Exceptions;

namespace VelraNo.Infrastructure.Services;

public class ContactService : IContactService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICustomIdService _customIdService;

    public ContactService(ApplicationDbContext context, IMapper mapper, ICustomIdService customIdService)
    {
        _context = context;
        _mapper = mapper;
        _customIdService = customIdService;
    }

    public async Task<ContactGroup> AddContactGroupAsync(CreateContactGroupDto createContactGroup)
    {
        Ensure.ArgumentNotNull(createContactGroup, nameof(createContactGroup));

        var contactGroup = _mapper.Map<ContactGroup>(createContactGroup);

        await _context.ContactGroups.AddAsync(contactGroup);
        await _context.SaveChangesAsync();

        return contactGroup;
    }

    public async Task UpdateContactGroupAsync(ContactGroupDto contactGroupDto)
    {
        Ensure.ArgumentNotNull(contactGroupDto, nameof(contactGroupDto));

        // FindAsync checks the context's tracked entities first and only queries the database by
        // primary key when the group is not already tracked.
        var contactGroup = await _context.ContactGroups.FindAsync(contactGroupDto.Id);

        if (contactGroup == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // The values are mapped into the existing tracked instance rather than a new one, so
        // change tracking sees the altered properties and SaveChangesAsync updates only those.
        _mapper.Map(contactGroupDto, contactGroup);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<ContactGroupDto>> GetContactGroupsAsync(GetContactGroupsDto dto)
    {
        // Groups are always limited to the given office and clinic pair, and AsNoTracking fits
        // this read-only list.
        var query = _context.ContactGroups
            .AsNoTracking()
            .Where(x => x.OfficeId == dto.OfficeId && x.ClinicId == dto.ClinicId)
            .AsQueryable();

        // A blank or whitespace name skips this filter; otherwise Title must contain the given
        // text.
        if (!string.IsNullOrWhiteSpace(dto.Name))
        {
            query = query.Where(x => x.Title.Contains(dto.Name));
        }

        var dbList = await query.ToListAsync();
        return _mapper.Map<IEnumerable<ContactGroupDto>>(dbList);
    }

    public async Task<ContactGroupDto> GetContactGroupByIdAsync(int id)
    {
        var contactGroup = await _context.ContactGroups.FindAsync(id);

        if (contactGroup == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        return _mapper.Map<ContactGroupDto>(contactGroup);
    }

    public async Task DeleteContactGroupAsync(int id)
    {
        // The group's contacts are loaded with it so they are tracked and can be removed
        // explicitly, and both removals go out in the single SaveChangesAsync below.
        var contactGroup = await _context.ContactGroups.Include(x => x.Contacts).FirstOrDefaultAsync(x => x.Id == id);

        if (contactGroup == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _context.Contacts.RemoveRange(contactGroup.Contacts);
        _context.ContactGroups.Remove(contactGroup);
        await _context.SaveChangesAsync();
    }

    public async Task<Contact> AddContactAsync(CreateContactDto createContactDto)
    {
        Ensure.ArgumentNotNull(createContactDto, nameof(createContactDto));

        // The group is checked before the transaction opens, so a bad GroupId fails without
        // starting one.
        var group = await _context.ContactGroups.FindAsync(createContactDto.GroupId);

        if (group is null)
        {
            throw new BadRequestException("اطلاعات گروه صحیح نمی باشد");
        }

        var transaction = await _context.Database.BeginTransactionAsync();

        try
        {
            var contact = _mapper.Map<Contact>(createContactDto);

            await _context.Contacts.AddAsync(contact);

            // The contact must be saved first because contact.Id is only known after the insert,
            // and AddNewContactIdAsync is given that id.
            await _context.SaveChangesAsync();

            await _customIdService.AddNewContactIdAsync(new GetCustomIdObj(contact.Id));

            // If SaveChangesAsync or the custom id call throws, this commit is skipped and the
            // finally block disposes the uncommitted transaction, which rolls it back.
            await transaction.CommitAsync();

            return contact;
        }
        finally
        {
            // ReSharper disable once UseAwaitUsing
            await transaction.DisposeAsync();
        }
    }

    public async Task UpdateContactAsync(EditContactDto editContactDto)
    {
        Ensure.ArgumentNotNull(editContactDto, nameof(editContactDto));

        var contact = await _context.Contacts.FindAsync(editContactDto.Id);

        if (contact is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _mapper.Map(editContactDto, contact);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<ContactDto>> GetContactsAsync(GetContactsDto dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(dto));

        // Contacts are scoped through their group's office and clinic, which is why Group is
        // included and filtered on in the query.
        var query = _context.Contacts
            .Include(x => x.Group)
            .AsNoTracking()
            .Where(x => x.Group.OfficeId == dto.OfficeId && x.Group.ClinicId == dto.ClinicId)
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(dto.Name))
        {
            query = query.Where(x => x.Name.Contains(dto.Name));
        }

        // The CustomId filter applies only when a value is supplied; otherwise every contact in
        // scope is returned.
        if (dto.CustomId.HasValue)
        {
            query = query.Where(x => x.CustomId == dto.CustomId);
        }

        var contactDbList = await query.ToListAsync();

        return _mapper.Map<IEnumerable<ContactDto>>(contactDbList);
    }

    public async Task<IEnumerable<ContactDto>> GetContactsAsync(int groupId, string name)
    {

        // This overload filters by group id alone, with no office or clinic scope, and leaves the
        // results tracked by the context.
        var query = _context.Contacts
            .Include(x => x.Group)
            .Where(x => x.GroupId == groupId)
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.Name.Contains(name));
        }

        var contactDbList = await query.ToListAsync();

        return _mapper.Map<IEnumerable<ContactDto>>(contactDbList);
    }

    public async Task<ContactDto> GetContactByIdAsync(int id)
    {
        var contact = await _context.Contacts.Include(x => x.Group).FirstOrDefaultAsync(x => x.Id == id);

        if (contact is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        return _mapper.Map<ContactDto>(contact);
    }

    public async Task<ContactDto> GetContactByCustomIdAsync(GetByCustomIdParams getByCustomIdParams)
    {
        Ensure.ArgumentNotNull(getByCustomIdParams, nameof(getByCustomIdParams));

        // ClinicId takes precedence. With ClinicId 5 and CustomId 12, the contact must be in a
        // group of clinic 5 and OfficeId is ignored. With no ClinicId, the group's OfficeId is
        // matched instead. When nothing matches, the null contact goes to the mapper rather than
        // raising BadRequestException.
        var contact = getByCustomIdParams.ClinicId.HasValue ? await _context.Contacts.Include(x => x.Group).FirstOrDefaultAsync(x => x.Group.ClinicId == getByCustomIdParams.ClinicId && x.CustomId == getByCustomIdParams.CustomId) : await _context.Contacts.Include(x => x.Group).FirstOrDefaultAsync(x => x.Group.OfficeId == getByCustomIdParams.OfficeId && x.CustomId == getByCustomIdParams.CustomId);

        return _mapper.Map<ContactDto>(contact);
    }

    public async Task DeleteContactAsync(int id)
    {
        var contact = await _context.Contacts.FindAsync(id);

        if (contact is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // RemoveRange with the single found contact marks it deleted, just as Remove would.
        _context.Contacts.RemoveRange(contact);
        await _context.SaveChangesAsync();
    }
}
