/*
 * Positional record of a provider's id, optional custom id, name and single-character type.
 */
using System;

namespace VelraNo.Domain.Models;

public record GetReceptionProviderModel(
              int Id,
              int? CustomId,
              string Name,
              char Type);
