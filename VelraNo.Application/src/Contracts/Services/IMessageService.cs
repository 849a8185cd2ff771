/*
 * Declares chat messaging and default messages. Messages are read per receiver id, and
 * AddMessageAsync returns the new message as a GetMessagesResponse. Default messages have their
 * own add, list, update and delete.
 */
using VelraNo.Application.DTOs.Requests.DefaultChatMessages;
using VelraNo.Application.DTOs.Requests.Message;
using VelraNo.Application.DTOs.Responses.Message;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IMessageService
{
	Task<IEnumerable<GetMessagesResponse>> GetMessagesAsync(int receiverId);

	Task<GetMessagesResponse> AddMessageAsync(AddMessageDto addMessageDto);

	Task<IEnumerable<GetChatUsersResponse>> GetChatUsersAsync(int? clinicId, int? officeId);

	Task<DefaultChatMessage> AddDefaultChatMessageAsync(
		AddDefaultMessageDto addDefaultMessageDto);

	Task<IEnumerable<DefaultMessageDto>> GetDefaultMessagesAsync();

	Task DeleteDefaultMessagesAsync(int id);

	/// <summary>
	/// Takes DefaultMessageDto, the same type GetDefaultMessagesAsync returns, so a listed item can
	/// be sent back edited.
	/// </summary>
	Task UpdateDefaultMessagesAsync(
		DefaultMessageDto defaultMessageDto);
}
