// Stand-in for the Welnonor web service's data: accounts, places, categories, reviews, pictures,
// relationships, check-ins, ratings and tokens, all kept in memory; one lock guards it all.
using System;
using System.Collections.Generic;
using System.Linq;
using Welnonor.Models;

namespace Welnonor.Server;

public class Acc
{
    public AccountProfileModel Profile;
    public string Password;
    public int Id;
    public bool Online;
    public HashSet<string> Following = new HashSet<string>();
    public string Guid => Profile.AccountGuid;
}

public class Pic
{
    public PictureModel Model;
    public string Account, Asset, Type;
    public byte[] Bytes;
}

public record Checkin(string Asset, string Account, AccountEntityInteractionType Type, DateTime At);
public record Cat(int Id, int Parent, string Name, string Description);
public record Feature(int Id, string Name, string Description);
public record Rating(string Asset, int Feature, string Account, decimal Value);

public class Store
{
    public readonly object Lock = new object();
    public List<Acc> Accounts = new List<Acc>();
    public List<AssetModel> Assets = new List<AssetModel>();
    public List<Cat> Cats = new List<Cat>();
    public List<Feature> Features = new List<Feature>();
    public List<Rating> Ratings = new List<Rating>();
    public List<PostModel> Posts = new List<PostModel>();
    public List<Pic> Pics = new List<Pic>();
    public List<Checkin> Checkins = new List<Checkin>();
    public Dictionary<(string Asset, string Account), AccountEntityRelationshipType> Rel = new();
    public Dictionary<string, (string Account, DateTime Expires)> Tokens = new();
    public Dictionary<string, string> Refresh = new();
    int _nextId = 100;

    public int NextId() => ++_nextId;

    public Acc Account(string guid) => Accounts.FirstOrDefault(a => a.Guid == guid);

    public AssetModel Asset(string guid) => Assets.FirstOrDefault(a => a.AssetGuid == guid);

    /// <summary>The account signed in with this e-mail (any case) or phone number.</summary>
    public Acc ByLogin(string login) => string.IsNullOrWhiteSpace(login) ? null : Accounts.FirstOrDefault(a =>
        string.Equals(a.Profile.Email, login.Trim(), StringComparison.OrdinalIgnoreCase) || a.Profile.PhoneNumber == login.Trim());

    public AccountEntityRelationshipType RelOf(string asset, string account) =>
        Rel.TryGetValue((asset, account), out var r) ? r : AccountEntityRelationshipType.None;

    /// <summary>The stored profile with its counters, online flag and the given distance filled in.</summary>
    public AccountProfileModel View(Acc a, decimal distance = 0)
    {
        var p = a.Profile;
        p.NoFollowers = Accounts.Count(x => x.Following.Contains(a.Guid));
        p.NoFollowings = a.Following.Count;
        p.NoFavoriteAssets = Rel.Count(r => r.Key.Account == a.Guid && r.Value.HasFlag(AccountEntityRelationshipType.Favorite));
        p.NoReviews = Posts.Count(x => x.AccountGuid == a.Guid);
        p.NoPhotos = Pics.Count(x => x.Account == a.Guid);
        // keeponline comes every minute while the app runs
        p.IsOnline = a.Online && DateTime.UtcNow - p.LastActivityDateUtc < TimeSpan.FromMinutes(3);
        p.LastDistance = distance;
        return p;
    }

    /// <summary>The stored place with its counters, average rating and the given distance filled in.</summary>
    public AssetModel View(AssetModel x, decimal distance = 0)
    {
        x.NoFavorites = Rel.Count(r => r.Key.Asset == x.AssetGuid && r.Value.HasFlag(AccountEntityRelationshipType.Favorite));
        x.NoReviews = Posts.Count(p => p.AssetGuid == x.AssetGuid);
        var rs = Ratings.Where(r => r.Asset == x.AssetGuid).Select(r => r.Value).ToList();
        x.AvgRating = x.AvgWeightRating = rs.Count > 0 ? Math.Round(rs.Average(), 2) : 0;
        x.LastDistance = distance;
        return x;
    }

    public PostModel View(PostModel p, bool withAsset = false)
    {
        p.Account = View(Account(p.AccountGuid));
        p.Asset = withAsset && Asset(p.AssetGuid) is AssetModel a ? View(a) : null;
        return p;
    }

    public PictureModel View(Pic p)
    {
        p.Model.Account = View(Account(p.Account));
        return p.Model;
    }

    /// <summary>Great-circle distance in metres (haversine).</summary>
    public static double Distance(double lat1, double lon1, double lat2, double lon2)
    {
        double rad(double d) => d * Math.PI / 180;
        var h = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) +
                Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lon2 - lon1) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Min(1, Math.Sqrt(h)));
    }

    /// <summary>Case-insensitive "contains"; an empty query matches everything.</summary>
    public static bool Matches(string query, params string[] texts) =>
        string.IsNullOrWhiteSpace(query) || texts.Any(t => t != null && t.Contains(query.Trim(), StringComparison.OrdinalIgnoreCase));

    public static bool Matches(string query, AccountProfileModel p) =>
        Matches(query, p.FirstName, p.LastName, p.Username, (p.FirstName + " " + p.LastName));
}
