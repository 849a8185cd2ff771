/*
 * Immutable positional record holding an id and a title, compared by value.
 */
namespace VelraNo.Domain.Models;

public record ServiceDetailModel(
    int Id,
    string Title);
