/*
 * Pins DNTPersianUtils.Core conversions: Gregorian dates to Jalali text, and Persian or Arabic
 * digits back to English ones.
 */
using DNTPersianUtils.Core;

namespace VelraNo.Tests.PackageStandIns;

public class PersianUtilsTests
{
    /// <summary>
    /// 20 March falls on 1 Farvardin 1403 in 2024 and on 30 Esfand 1403 in 2025. So the year 1403
    /// ends with a thirtieth day of Esfand.
    /// </summary>
    [Theory]
    [InlineData(2017, 1, 10, "سه شنبه ۲۱ دی ۱۳۹۵")]
    [InlineData(2024, 3, 20, "چهارشنبه ۱ فروردین ۱۴۰۳")]
    [InlineData(2025, 3, 20, "پنجشنبه ۳۰ اسفند ۱۴۰۳")]
    public void A_gregorian_date_reads_as_its_jalali_text(int year, int month, int day, string expected)
    {
        Assert.Equal(expected, new DateTime(year, month, day, 23, 59, 0).ToPersianDateTextify());
    }

    [Fact]
    public void Persian_digits_written_for_a_report_parse_back_to_the_number()
    {
        // The dynamic reports write sums as "#,0" in Persian digits and read them back this way.
        var written = 1234567L.ToString("#,0").ToPersianNumbers();
        Assert.Equal("۱,۲۳۴,۵۶۷", written);

        Assert.True(long.TryParse(written.Replace(",", "").Replace("٬", "").ToEnglishNumbers(), out var read));
        Assert.Equal(1234567L, read);
        Assert.Equal("42", "٤٢".ToEnglishNumbers());
    }
}
