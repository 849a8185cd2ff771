/*
 * Binds a shift defined by BaseShift to the secretary user who works it.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class SecretaryShift : BaseShift
{
    public int SecretaryId { get; set; }
    public User Secretary { get; set; } = default!;
}
