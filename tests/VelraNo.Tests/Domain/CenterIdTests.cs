/*
 * Checks that a center id made of a prefix and a GUID shows which kind of center it names, and
 * that ToCenterId returns its GUID.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Domain;

public class CenterIdTests
{
    [Fact]
    public void A_prefixed_center_id_names_its_kind_and_its_guid()
    {
        var guid = Guid.NewGuid();

        Assert.True(("c_" + guid).IsClinicId());
        Assert.False(("c_" + guid).IsOfficeId());
        Assert.Equal(guid, ("o_" + guid).ToCenterId());
        // After the prefix comes 42, which is not a GUID, so parsing fails.
        Assert.Throws<FormatException>(() => "c_42".ToCenterId());
    }
}
