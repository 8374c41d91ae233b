// Stand-in for the Welnonor web service's account/ endpoints: registration, profiles, presence,
// location, people search, avatar, a profile's lists and following.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Welnonor.Core.Models.Common;
using Welnonor.Models;

namespace Welnonor.Server;

public static class AccountApi
{
    const int DailyRewardPoints = 10;
    static Store Store => Api.Store;

    static bool Taken(Acc except, string email, string phone) => Store.Accounts.Any(x => x != except &&
        (!string.IsNullOrEmpty(email) && string.Equals(x.Profile.Email, email, StringComparison.OrdinalIgnoreCase) ||
         !string.IsNullOrEmpty(phone) && x.Profile.PhoneNumber == phone));

    public static void Map(RouteGroupBuilder api, RouteGroupBuilder user)
    {
        api.MapPost("account/register", async (HttpRequest r) =>
        {
            var m = await Api.Body<AccountRegistrationModel>(r);
            return Api.Do(() =>
            {
                var login = m?.EmailOrPhoneNumber?.Trim();
                if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(m.Password))
                    return Api.Fail("An e-mail or phone number and a password are required.");
                var email = login.Contains('@') ? login : null;
                var phone = email == null ? login : null;
                if (Taken(null, email, phone))
                    return Api.Fail("An account with this e-mail or phone number already exists.");
                var a = new Acc
                {
                    Id = Store.NextId(), Password = m.Password,
                    Profile = new AccountProfileModel
                    {
                        AccountGuid = Guid.NewGuid().ToString(), Username = m.Username, FirstName = m.FirstName, LastName = m.LastName,
                        Gender = m.Gender, DateOfBirth = m.DateOfBirth == default ? null : m.DateOfBirth, LanguageCulture = m.LanguageCulture,
                        Email = email, PhoneNumber = phone, LastActivityDateUtc = DateTime.UtcNow
                    }
                };
                Store.Accounts.Add(a);
                return Api.Ok(a.Guid);
            });
        });

        // The caller's own first fetch of a (UTC) day grants the daily reward points.
        user.MapGet("account/getprofile/{guid?}", (HttpContext c, string guid) => Api.Do(() =>
        {
            var me = Api.Me(c);
            var a = string.IsNullOrEmpty(guid) ? me : Store.Account(guid);
            if (a == null)
                return Api.Fail("Unknown account.");
            if (a == me)
            {
                var now = DateTime.UtcNow;
                me.Profile.LastRewardPoints = me.Profile.LastLoginDateUtc.Date < now.Date ? DailyRewardPoints : 0;
                me.Profile.RewardPoints += me.Profile.LastRewardPoints;
                me.Profile.LastLoginDateUtc = me.Profile.LastActivityDateUtc = now;
                me.Online = true;
            }
            return Api.Ok(Store.View(a));
        }));

        user.MapPost("account/save", async (HttpContext c) =>
        {
            var m = await Api.Body<AccountProfileModel>(c.Request);
            return Api.Do(() =>
            {
                var me = Api.Me(c);
                if (m == null || !string.IsNullOrEmpty(m.AccountGuid) && m.AccountGuid != me.Guid)
                    return Api.Fail("You can only change your own profile.");
                if (string.IsNullOrWhiteSpace(m.Email) && string.IsNullOrWhiteSpace(m.PhoneNumber))
                    return Api.Fail("An e-mail or a phone number is required.");
                if (Taken(me, m.Email, m.PhoneNumber))
                    return Api.Fail("This e-mail or phone number belongs to another account.");
                var p = me.Profile;
                (p.Username, p.FirstName, p.LastName, p.Gender, p.DateOfBirth) = (m.Username ?? p.Username, m.FirstName, m.LastName, m.Gender, m.DateOfBirth);
                (p.Email, p.PhoneNumber, p.LanguageCulture) = (m.Email, m.PhoneNumber, m.LanguageCulture ?? p.LanguageCulture);
                return Api.Ok(Store.View(me));
            });
        });

        user.MapGet("account/keeponline", (HttpContext c) => Api.Do(() =>
        {
            var me = Api.Me(c);
            me.Online = true;
            me.Profile.LastActivityDateUtc = DateTime.UtcNow;
            return Api.Ok("true");
        }));

        user.MapPost("account/setlastlocation/{guid?}", async (HttpContext c) =>
        {
            var m = await Api.Body<AddressModel>(c.Request);
            return Api.Do(() =>
            {
                if (m == null)
                    return Api.Fail("No location received.");
                var me = Api.Me(c);
                me.Profile.LastLocation = m;
                me.Profile.LastActivityDateUtc = DateTime.UtcNow;
                return Api.Ok("true");
            });
        });

        // Other people whose last location lies within dist metres of the point, nearest first.
        user.MapGet("account/find/{lat}/{lon}/{dist}/{q?}", (HttpContext c, string lat, string lon, string dist, string q) => Api.Do(() =>
        {
            var me = Api.Me(c);
            double la = Api.Num(lat), lo = Api.Num(lon), d = Api.Num(dist);
            return Api.Ok(Store.Accounts
                .Where(a => a != me && a.Profile.LastLocation != null && Store.Matches(Api.SearchText(q), a.Profile))
                .Select(a => (a, m: Store.Distance(la, lo, a.Profile.LastLocation.Latitude, a.Profile.LastLocation.Longitude)))
                .Where(x => x.m <= d).OrderBy(x => x.m)
                .Select(x => Store.View(x.a, Api.Metres(x.m))).ToList());
        }));

        // The avatar also counts among the account's pictures.
        user.MapPost("account/uploadavatar", async (HttpContext c) =>
        {
            var file = await Api.File(c.Request);
            return Api.Do(() =>
            {
                if (file == null)
                    return Api.Fail("No file received.");
                var me = Api.Me(c);
                me.Profile.ProfileImageUrl = Api.AddPicture(c, me, null, file.Value).Model.ImageUri;
                return Api.Ok(me.Profile.ProfileImageUrl);
            });
        });

        user.MapGet("account/getfavoriteassets/{guid}", (string guid) => Api.Do(() => Api.Ok(Store.Assets
            .Where(x => Store.RelOf(x.AssetGuid, guid).HasFlag(AccountEntityRelationshipType.Favorite))
            .Select(x => Store.View(x)).ToList())));

        user.MapGet("account/getreviews/{guid}", (string guid) => Api.Do(() => Api.Ok(Store.Posts
            .Where(p => p.AccountGuid == guid).OrderByDescending(p => p.CreatedOnUtc)
            .Select(p => Store.View(p, true)).ToList())));

        user.MapGet("account/getpictures/{guid}", (string guid) => Api.Do(() => Api.Ok(Store.Pics
            .Where(p => p.Account == guid).OrderByDescending(p => p.Model.CreatedOnUtc)
            .Select(Store.View).ToList())));

        user.MapGet("account/getfollowing/{guid}", (string guid) => Api.Do(() =>
            Store.Account(guid) is Acc a ? Api.Ok(a.Following.Select(Store.Account).Where(x => x != null).Select(x => Store.View(x)).ToList()) : Api.Fail("Unknown account.")));

        user.MapGet("account/getfollowers/{guid}", (string guid) => Api.Do(() => Api.Ok(Store.Accounts
            .Where(x => x.Following.Contains(guid)).Select(x => Store.View(x)).ToList())));

        user.MapGet("account/alreadyfollowaccount/{guid}", (HttpContext c, string guid) => Api.Do(() =>
            Api.Ok(Api.Me(c).Following.Contains(guid) ? "true" : "false")));

        user.MapGet("account/followaccount/{guid}/{follow}", (HttpContext c, string guid, string follow) => Api.Do(() =>
        {
            var me = Api.Me(c);
            var other = Store.Account(guid);
            if (other == null || other == me || !bool.TryParse(follow, out var yes))
                return Api.Fail("You cannot follow this account.");
            if (yes)
                me.Following.Add(guid);
            else
                me.Following.Remove(guid);
            return Api.Ok(Store.View(other));
        }));
    }
}
