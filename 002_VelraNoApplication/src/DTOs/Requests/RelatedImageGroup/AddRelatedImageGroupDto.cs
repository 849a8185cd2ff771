namespace VelraNo.Application.DTOs.Requests.RelatedImageGroup;

public class AddRelatedImageGroupDto
{
}
