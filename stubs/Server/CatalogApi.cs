// Stand-in for the Welnonor web service's catalog/ endpoints: categories, places (search, duplicates,
// save), an account's relationship and check-ins at a place, distance, reviews, pictures, board, ratings.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Welnonor.Core.Models.Common;
using Welnonor.Core.Models.Response;
using Welnonor.Models;

namespace Welnonor.Server;

public static class CatalogApi
{
    // A second check-in at the same place within this time is only a warning.
    static readonly TimeSpan CheckinInterval = TimeSpan.FromHours(3);
    static Store Store => Api.Store;
    const string AssetRoute = "catalog/asset/";

    static double Dist(AssetModel x, double lat, double lon) => Store.Distance(lat, lon, x.Address.Latitude, x.Address.Longitude);

    /// <summary>Runs work for a known place and the caller's own account guid.</summary>
    static IResult Mine(HttpContext c, string asset, string account, Func<Acc, AssetModel, IResult> work) => Api.Do(() =>
    {
        var me = Api.Me(c);
        var x = Store.Asset(asset);
        return x == null ? Api.Fail("Unknown place.") : account != me.Guid ? Api.Fail("Not your account.") : work(me, x);
    });

    public static void Map(RouteGroupBuilder user)
    {
        user.MapGet("catalog/categories/get/{parent}/{q?}", (int parent, string q) => Api.Do(() => Api.Ok(Store.Cats
            .Where(x => x.Parent == parent && Store.Matches(Api.SearchText(q), x.Name))
            .Select(x => new CategoryModel { Id = x.Id, Name = x.Name, Description = x.Description }).ToList())));

        user.MapGet(AssetRoute + "find/{lat}/{lon}/{dist}/{q?}", (string lat, string lon, string dist, string q) => Api.Do(() =>
        {
            double la = Api.Num(lat), lo = Api.Num(lon), d = Api.Num(dist);
            return Api.Ok(Store.Assets.Where(x => x.Address != null && Store.Matches(Api.SearchText(q), x.Name))
                .Select(x => (x, m: Dist(x, la, lo))).Where(t => t.m <= d).OrderBy(t => t.m)
                .Select(t => Store.View(t.x, Api.Metres(t.m))).ToList());
        }));

        // 2000 when a place of that name lies within distance of the posted address (anywhere without one).
        user.MapPost(AssetRoute + "exists/{name}/{distance}", async (HttpRequest r, string name, string distance) =>
        {
            var at = await Api.Body<AddressModel>(r);
            return Api.Do(() => Store.Assets.Any(x => string.Equals(x.Name?.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase) &&
                    (at == null || x.Address != null && Dist(x, at.Latitude, at.Longitude) <= Api.Num(distance)))
                ? Api.Ok("true") : Api.Answer(ResponseCode.WARNING_GENERIC, "false"));
        });

        // A new place gets a guid, an id, a creation date and the caller as owner; an old one is
        // updated by its owner or an editor.
        user.MapPost(AssetRoute + "save", async (HttpContext c) =>
        {
            var m = await Api.Body<AssetModel>(c.Request);
            return Api.Do(() =>
            {
                var me = Api.Me(c);
                if (string.IsNullOrWhiteSpace(m?.Name))
                    return Api.Fail("A place needs a name.");
                if (m.Address != null && m.Address.Id <= 0)
                    m.Address.Id = Store.NextId();
                var old = string.IsNullOrEmpty(m.AssetGuid) ? null : Store.Asset(m.AssetGuid);
                if (old == null)
                {
                    (m.AssetGuid, m.Id, m.CreatedOnUtc, m.UpdatedOnUtc) = (Guid.NewGuid().ToString(), Store.NextId(), DateTime.UtcNow, null);
                    m.DefaultCategory ??= m.SecondaryCategory ?? m.MainCategory;
                    Store.Assets.Add(m);
                    Store.Rel[(m.AssetGuid, me.Guid)] = Store.RelOf(m.AssetGuid, me.Guid) | AccountEntityRelationshipType.Owner;
                    return Api.Ok(Store.View(m));
                }
                if ((Store.RelOf(old.AssetGuid, me.Guid) & (AccountEntityRelationshipType.Owner | AccountEntityRelationshipType.Editor)) == 0)
                    return Api.Fail("Only the owner or an editor can change this place.");
                (old.Name, old.ShortDescription, old.FullDescription, old.ProfileImageUri) = (m.Name, m.ShortDescription, m.FullDescription, m.ProfileImageUri ?? old.ProfileImageUri);
                (old.MainCategory, old.SecondaryCategory, old.DefaultCategory) = (m.MainCategory, m.SecondaryCategory, m.DefaultCategory ?? m.SecondaryCategory ?? m.MainCategory);
                (old.Visibility, old.AllowReviews, old.StartOnUtc, old.EndOnUtc) = (m.Visibility, m.AllowReviews, m.StartOnUtc, m.EndOnUtc);
                old.Address = m.Address ?? old.Address;
                old.UpdatedOnUtc = DateTime.UtcNow;
                return Api.Ok(Store.View(old));
            });
        });

        #region Relationship and check-ins
        // The flags by name, e.g. "Favorite, Owner" (Enum.TryParse reads that back).
        user.MapGet(AssetRoute + "getaccountrelationship/{asset}/{account}", (string asset, string account) => Api.Do(() =>
        {
            var r = Store.RelOf(asset, account);
            return Api.Ok(r == 0 ? "None" : string.Join(", ", Enum.GetValues<AccountEntityRelationshipType>().Where(f => f != 0 && r.HasFlag(f))));
        }));

        user.MapGet(AssetRoute + "setaccountrelationship/{asset}/{account}/{rel}", (HttpContext c, string asset, string account, AccountEntityRelationshipType rel) =>
            Mine(c, asset, account, (me, x) =>
            {
                if (rel is AccountEntityRelationshipType.Owner or AccountEntityRelationshipType.Editor)
                    return Api.Fail("Not allowed.");
                Store.Rel[(asset, account)] = Store.RelOf(asset, account) | rel;
                return Api.Ok("true");
            }));

        user.MapGet(AssetRoute + "delaccountrelationship/{asset}/{account}/{rel}", (HttpContext c, string asset, string account, AccountEntityRelationshipType rel) =>
            Mine(c, asset, account, (me, x) =>
            {
                var left = Store.RelOf(asset, account) & ~rel;
                if (left == AccountEntityRelationshipType.None)
                    Store.Rel.Remove((asset, account));
                else
                    Store.Rel[(asset, account)] = left;
                return Api.Ok("true");
            }));

        user.MapGet(AssetRoute + "getaccountinteraction/{asset}/{account}/{type}", (string asset, string account, AccountEntityInteractionType type) =>
            Api.Do(() => Api.Ok(Store.Checkins.Count(x => x.Asset == asset && x.Account == account && x.Type == type).ToString())));

        user.MapGet(AssetRoute + "setaccountinteraction/{asset}/{account}/{type}", (HttpContext c, string asset, string account, AccountEntityInteractionType type) =>
            Mine(c, asset, account, (me, x) =>
            {
                var now = DateTime.UtcNow;
                if (type == AccountEntityInteractionType.Registration &&
                    Store.Checkins.Any(k => k.Asset == asset && k.Account == account && k.Type == type && now - k.At < CheckinInterval))
                    return Api.Answer(ResponseCode.WARNING_INTERACTION_SHORT_TIME, "You checked in here less than 3 hours ago.");
                Store.Checkins.Add(new Checkin(asset, account, type, now));
                return Api.Ok(Store.Checkins.Count(k => k.Asset == asset && k.Account == account && k.Type == type).ToString());
            }));

        user.MapGet(AssetRoute + "getdistance/{asset}/{lat}/{lon}", (string asset, string lat, string lon) => Api.Do(() =>
            Store.Asset(asset) is AssetModel x && x.Address != null
                ? Api.Ok(Api.Metres(Dist(x, Api.Num(lat), Api.Num(lon))).ToString(CultureInfo.InvariantCulture))
                : Api.Fail("Unknown place.")));
        #endregion

        #region Reviews and pictures
        // The app URL-encodes the review's body; it is stored decoded.
        user.MapPost(AssetRoute + "review/add", async (HttpContext c) =>
        {
            var m = await Api.Body<PostModel>(c.Request);
            return Api.Do(() =>
            {
                var body = WebUtility.UrlDecode(m?.Body)?.Trim();
                if (m == null || Store.Asset(m.AssetGuid) == null || string.IsNullOrEmpty(body))
                    return Api.Fail("A review needs a place and a text.");
                var post = new PostModel
                {
                    Id = Store.NextId(), AssetGuid = m.AssetGuid, AccountGuid = Api.Me(c).Guid, Title = m.Title, Body = body,
                    Tags = m.Tags, Published = true, Visibility = m.Visibility, AllowReviews = m.AllowReviews, CreatedOnUtc = DateTime.UtcNow
                };
                Store.Posts.Add(post);
                return Api.Ok(Store.View(post));
            });
        });

        user.MapDelete(AssetRoute + "review/delete/{id}", (HttpContext c, int id) => Api.Do(() =>
        {
            var post = Store.Posts.FirstOrDefault(p => p.Id == id);
            if (post == null || post.AccountGuid != Api.Me(c).Guid)
                return Api.Fail("Only the author can delete this review.");
            Store.Posts.Remove(post);
            return Api.Ok("true");
        }));

        user.MapGet(AssetRoute + "reviews/{asset}", (string asset) => Api.Do(() => Api.Ok(Store.Posts
            .Where(p => p.AssetGuid == asset).OrderByDescending(p => p.CreatedOnUtc).Select(p => Store.View(p)).ToList())));

        user.MapGet(AssetRoute + "pictures/{asset}/{n}", (string asset, int n) => Api.Do(() =>
        {
            var pics = Store.Pics.Where(p => p.Asset == asset).OrderByDescending(p => p.Model.CreatedOnUtc);
            return Api.Ok((n > 0 ? pics.Take(n) : pics).Select(p => Store.View(p)).ToList());
        }));
        #endregion

        // The people who checked in at the place, latest first; their distance from the point.
        user.MapGet(AssetRoute + "getboardpeople/{asset}/{lat}/{lon}/{dist}/{q?}", (string asset, string lat, string lon, string q) => Api.Do(() =>
        {
            double la = Api.Num(lat), lo = Api.Num(lon);
            return Api.Ok(Store.Checkins.Where(k => k.Asset == asset && k.Type == AccountEntityInteractionType.Registration)
                .OrderByDescending(k => k.At).Select(k => k.Account).Distinct().Select(Store.Account)
                .Where(a => a != null && Store.Matches(Api.SearchText(q), a.Profile))
                .Select(a => Store.View(a, a.Profile.LastLocation == null ? 0 : Api.Metres(Store.Distance(la, lo, a.Profile.LastLocation.Latitude, a.Profile.LastLocation.Longitude))))
                .ToList());
        }));

        user.MapGet(AssetRoute + "getfeaturesrating/{asset}", (HttpContext c, string asset) => Api.Do(() =>
        {
            var me = Api.Me(c);
            var x = Store.Asset(asset);
            if (x == null)
                return Api.Fail("Unknown place.");
            return Api.Ok(Store.Features.Select(f =>
            {
                var rs = Store.Ratings.Where(r => r.Asset == asset && r.Feature == f.Id).ToList();
                var any = rs.Count > 0;
                return new AssetFeatureRatingModel
                {
                    AssetId = x.Id, FeatureId = f.Id, AccountId = me.Id, Feature = f.Name, Description = f.Description,
                    Rating = rs.FirstOrDefault(r => r.Account == me.Guid)?.Value ?? 0, NoRatings = rs.Count,
                    AvgRating = any ? Math.Round(rs.Average(r => r.Value), 2) : 0,
                    MinRating = any ? rs.Min(r => r.Value) : 0, MaxRating = any ? rs.Max(r => r.Value) : 0
                };
            }).ToList());
        }));
    }
}
