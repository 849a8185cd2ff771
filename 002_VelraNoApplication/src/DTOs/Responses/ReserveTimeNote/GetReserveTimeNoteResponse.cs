namespace VelraNo.Application.DTOs.Responses.ReserveTimeNote;

public class GetReserveTimeNoteResponse
{
}
