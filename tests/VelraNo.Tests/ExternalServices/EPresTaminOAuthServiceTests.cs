/*
 * Checks the sign-in and sign-out addresses that IEPresTaminOAuthService builds on the fixture's
 * Api URL; no calls are made.
 */
using System.Text.RegularExpressions;
using System.Web;
using VelraNo.Application.ExternalServices.EPresServiceApi;

namespace VelraNo.Tests.ExternalServices;

[Collection("ExternalServices")]
public class EPresTaminOAuthServiceTests(ExternalServicesFixture fx)
{
    [Fact]
    public void The_login_address_carries_a_new_key_for_each_sign_in()
    {
        var service = fx.Get<IEPresTaminOAuthService>();
        var first = service.GetLoginRedirectUri("https://app/back", "panel", true);
        var second = service.GetLoginRedirectUri("https://app/back", "panel", true);

        // The key is 32 lowercase hex digits. A plain redirect address and source go in unescaped,
        // and the bool is written as True.
        var pattern = "^" + Regex.Escape(fx.Api.Url) + "/TaminOAuth/Login\\?key=([0-9a-f]{32})&redirectUri=https://app/back&source=panel&isParaClinicDelivery=True$";
        Assert.Matches(pattern, first);
        // Two sign-ins give different keys.
        Assert.NotEqual(Regex.Match(first, pattern).Groups[1].Value, Regex.Match(second, pattern).Groups[1].Value);
    }

    [Fact]
    public void An_address_with_a_query_of_its_own_comes_back_whole()
    {
        var service = fx.Get<IEPresTaminOAuthService>();
        // Values containing '&', '?' or '#' must be escaped, or parsing the query would split them
        // or drop the fragment; getting them back whole shows that they were escaped.
        var login = HttpUtility.ParseQueryString(new Uri(service.GetLoginRedirectUri("https://app/back?tab=2&id=5#top", "panel&x", false)).Query);
        var logout = HttpUtility.ParseQueryString(new Uri(service.GetLogoutRedirectUri("https://app/out?tab=2&id=5")).Query);

        Assert.Equal(("https://app/back?tab=2&id=5#top", "panel&x", "False"), (login["redirectUri"], login["source"], login["isParaClinicDelivery"]));
        Assert.Equal("https://app/out?tab=2&id=5", logout["redirectUri"]);
    }

    [Fact]
    public void The_logout_address_returns_to_the_given_uri()
    {
        // Sign-out carries no key, only the redirect address.
        Assert.Equal(fx.Api.Url + "/TaminOAuth/logout?redirectUri=https://app/out", fx.Get<IEPresTaminOAuthService>().GetLogoutRedirectUri("https://app/out"));
    }
}
