/*
 * Declares operations for contacts and contact groups. Each of the two gets create, update, read
 * and delete. The create methods return the domain entity, while reads return DTOs.
 */
using VelraNo.Application.DTOs.Requests.Contact;
using VelraNo.Domain.Entities.Contact;

namespace VelraNo.Application.Contracts.Services
{
    public interface IContactService
    {
        Task<ContactGroup> AddContactGroupAsync(CreateContactGroupDto createContactGroup);
        Task UpdateContactGroupAsync(ContactGroupDto contactGroupDto);
        Task<IEnumerable<ContactGroupDto>> GetContactGroupsAsync(GetContactGroupsDto dto);
        Task<ContactGroupDto> GetContactGroupByIdAsync(int id);
        Task DeleteContactGroupAsync(int id);
        Task<Contact> AddContactAsync(CreateContactDto createContactDto);
        Task UpdateContactAsync(EditContactDto editContactDto);
        Task<IEnumerable<ContactDto>> GetContactsAsync(GetContactsDto dto);
        /// <summary>
        /// This overload filters by a group id and a name rather than a request DTO. Both
        /// GetContactsAsync forms return ContactDto sequences.
        /// </summary>
        Task<IEnumerable<ContactDto>> GetContactsAsync(int groupId, string name);
        Task<ContactDto> GetContactByIdAsync(int id);
        Task<ContactDto> GetContactByCustomIdAsync(DTOs.Requests.CustomId.GetByCustomIdParams getByCustomIdParams);
        Task DeleteContactAsync(int id);
    }
}
