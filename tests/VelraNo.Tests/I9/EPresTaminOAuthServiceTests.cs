using System.Text.RegularExpressions;
using VelraNo.Application.ExternalServices.EPresServiceApi;

namespace VelraNo.Tests.I9;

[Collection("I9")]
public class EPresTaminOAuthServiceTests(I9Fixture fx)
{
    [Fact]
    public void The_login_address_carries_a_new_key_for_each_sign_in()
    {
        var service = fx.Get<IEPresTaminOAuthService>();
        var first = service.GetLoginRedirectUri("https://app/back", "panel", true);
        var second = service.GetLoginRedirectUri("https://app/back", "panel", true);

        var pattern = "^" + Regex.Escape(fx.Api.Url) + "/TaminOAuth/Login\\?key=([0-9a-f]{32})&redirectUri=https://app/back&source=panel&isParaClinicDelivery=True$";
        Assert.Matches(pattern, first);
        Assert.NotEqual(Regex.Match(first, pattern).Groups[1].Value, Regex.Match(second, pattern).Groups[1].Value);
    }

    [Fact]
    public void The_logout_address_returns_to_the_given_uri()
    {
        Assert.Equal(fx.Api.Url + "/TaminOAuth/logout?redirectUri=https://app/out", fx.Get<IEPresTaminOAuthService>().GetLogoutRedirectUri("https://app/out"));
    }
}
