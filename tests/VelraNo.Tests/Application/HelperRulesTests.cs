/*
 * Checks two helpers. ToFixTime turns 23:59 into the day's last millisecond, and only that value
 * counts as fixed. IsValidMobile accepts a mobile number with Persian digits and spaces or a +98
 * prefix, and rejects a landline number and null.
 */
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;

namespace VelraNo.Tests.Application;

public class HelperRulesTests
{
    [Fact]
    public void An_end_time_in_the_last_minute_takes_in_the_whole_minute()
    {
        var end = new TimeSpan(23, 59, 0).ToFixTime();

        Assert.True(end.IsFixTime());
        Assert.Equal(new TimeSpan(0, 23, 59, 59, 999), end);
        // A time outside the last minute does not become a fixed end time.
        Assert.False(new TimeSpan(10, 30, 0).ToFixTime().IsFixTime());
    }

    [Theory]
    [InlineData(" ۰۹۱۲۳۴۵۶۷۸۹ ", true)]
    [InlineData("+989123456789", true)]
    [InlineData("02112345678", false)]
    [InlineData(null, false)]
    public void Mobiles_are_checked_after_normalising_the_digits(string mobile, bool valid)
    {
        // A null string is passed to the extension method, which must return false instead of
        // throwing.
        Assert.Equal(valid, mobile.IsValidMobile());
    }
}
