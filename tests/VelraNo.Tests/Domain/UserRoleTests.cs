/*
 * Checks that a user's role tests count only user types that are not deleted, and that a user with
 * no types has no role.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Domain;

public class UserRoleTests
{
    [Fact]
    public void A_user_is_a_doctor_only_through_a_live_doctor_user_type()
    {
        var user = new User
        {
            UserTypes =
            [
                new UserType { UserTypeId = AppUserType.Doctor, IsDelete = true },
                new UserType { UserTypeId = AppUserType.Secretary }
            ]
        };

        // The doctor type is marked deleted, so the user is not a doctor.
        Assert.False(user.IsDoctor());
        Assert.True(user.IsSecretary());
        Assert.False(new User().IsSecretary());
    }
}
