/*
 * Joins a Doctor to the User recorded as its secretary; DoctorId and SecretaryId back the two
 * navigations.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorsSecretary : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public int SecretaryId { get; set; }

    public Doctor Doctor { get; set; } = default!;
    public User Secretary { get; set; } = default!;
}
