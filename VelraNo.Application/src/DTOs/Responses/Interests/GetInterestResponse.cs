/*
 * An interest with its required title and its accounting object id.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.Interests;

public class GetInterestResponse
{
	public int Id { get; set; }

	[Required]
	public string Title { get; set; }

	public int AccountingObjectId { get; set; }
}
