// Stand-in for the Welnonor web service's database: the data a fresh start of the stand-in server
// holds, placed around the stand-in GPS's default position (Castro dei Volsci, 41.5085797 13.3895637).
using System;
using System.Linq;
using Welnonor.Core.Models.Common;
using Welnonor.Models;

namespace Welnonor.Server;

public static class Seed
{
    static AddressModel Address(int id, double lat, double lon, string street = null) => new AddressModel
    {
        Id = id, StreetAddress1 = street, City = "Castro dei Volsci", ZipCode = "03020", StateOrProvince = "FR",
        CountryCode = "IT", CountryName = "Italia", Latitude = lat, Longitude = lon
    };

    static Acc Account(int id, string guid, string first, string last, GenderEnum gender, string email, string phone,
        string password, double lat, double lon) => new Acc
    {
        Id = id, Password = password,
        Profile = new AccountProfileModel
        {
            AccountGuid = guid, Username = first.ToLowerInvariant(), FirstName = first, LastName = last, Gender = gender,
            Email = email, PhoneNumber = phone, DateOfBirth = new DateTime(1990, 5, id), LanguageCulture = "en-US",
            RewardPoints = 50, LastLoginDateUtc = DateTime.UtcNow.AddDays(-1), LastActivityDateUtc = DateTime.UtcNow.AddHours(-2),
            LastLocation = Address(id, lat, lon)
        }
    };

    public static void Fill(Store s)
    {
        s.Cats.AddRange(new[]
        {
            new Cat(1, 0, "Food & Drink", "Cafés, restaurants and pubs"),
            new Cat(2, 0, "Outdoors", "Parks, paths and viewpoints"),
            new Cat(3, 0, "Culture", "Museums, churches and monuments"),
            new Cat(11, 1, "Café", "Coffee and pastries"),
            new Cat(12, 1, "Restaurant", "Lunch and dinner"),
            new Cat(13, 1, "Pub", "Beer and company"),
            new Cat(21, 2, "Park", "Green areas"),
            new Cat(22, 2, "Viewpoint", "A view over the valley"),
            new Cat(31, 3, "Museum", "Collections and exhibitions"),
            new Cat(32, 3, "Church", "Places of worship")
        });
        s.Features.AddRange(new[]
        {
            new Feature(1, "Service", "Friendliness and speed"),
            new Feature(2, "Cleanliness", "How clean the place is"),
            new Feature(3, "Prices", "Value for money"),
            new Feature(4, "Atmosphere", "How pleasant it is to stay")
        });

        // Sign-ins: mario.rossi@example.com / password1 and giulia.bianchi@example.com / password2
        var mario = Account(1, "8f1c0d52-6a1e-4f0b-9a51-0d7e3c1a0001", "Mario", "Rossi", GenderEnum.M,
            "mario.rossi@example.com", "+393330000001", "password1", 41.5090, 13.3902);
        var giulia = Account(2, "8f1c0d52-6a1e-4f0b-9a51-0d7e3c1a0002", "Giulia", "Bianchi", GenderEnum.F,
            "giulia.bianchi@example.com", "+393330000002", "password2", 41.5121, 13.3948);
        s.Accounts.Add(mario);
        s.Accounts.Add(giulia);

        CategoryModel cat(int id) => s.Cats.Where(c => c.Id == id).Select(c => new CategoryModel { Id = c.Id, Name = c.Name, Description = c.Description }).First();
        AssetModel place(int id, string guid, string name, string desc, int main, int second, AddressModel address) => new AssetModel
        {
            Id = id, AssetGuid = guid, Name = name, ShortDescription = desc, FullDescription = desc, MainCategory = cat(main),
            SecondaryCategory = cat(second), DefaultCategory = cat(second), AllowReviews = true, Visibility = EntityVisibilityEnum.Everyone,
            CreatedOnUtc = DateTime.UtcNow.AddDays(-30), Address = address
        };
        var cafe = place(1, "5b7e2a10-3c4d-4e5f-8a9b-00000000a001", "Caffè della Piazza", "Espresso and cornetti on the square", 1, 11,
            Address(11, 41.5080, 13.3889, "Piazza Municipio 1"));
        var trattoria = place(2, "5b7e2a10-3c4d-4e5f-8a9b-00000000a002", "Trattoria del Borgo", "Home-made pasta in the old town", 1, 12,
            Address(12, 41.5104, 13.3925, "Via del Borgo 12"));
        var view = place(3, "5b7e2a10-3c4d-4e5f-8a9b-00000000a003", "Belvedere della Valle", "A view over the Sacco valley", 2, 22,
            Address(13, 41.5142, 13.3812));
        s.Assets.AddRange(new[] { cafe, trattoria, view });
        s.Rel[(cafe.AssetGuid, mario.Guid)] = AccountEntityRelationshipType.Owner;
        s.Rel[(trattoria.AssetGuid, giulia.Guid)] = AccountEntityRelationshipType.Owner;
        s.Rel[(view.AssetGuid, mario.Guid)] = AccountEntityRelationshipType.Owner;
        s.Rel[(cafe.AssetGuid, giulia.Guid)] = AccountEntityRelationshipType.Favorite;

        // Giulia has been at the café and reviewed it; Mario follows her.
        s.Checkins.Add(new Checkin(cafe.AssetGuid, giulia.Guid, AccountEntityInteractionType.Registration, DateTime.UtcNow.AddDays(-2)));
        s.Posts.Add(new PostModel
        {
            Id = s.NextId(), AssetGuid = cafe.AssetGuid, AccountGuid = giulia.Guid, Body = "Great cappuccino, friendly staff.",
            Published = true, AllowReviews = true, CreatedOnUtc = DateTime.UtcNow.AddDays(-2)
        });
        mario.Following.Add(giulia.Guid);
        foreach (var (f, v) in new[] { (1, 5m), (2, 4m), (3, 4m), (4, 5m) })
            s.Ratings.Add(new Rating(cafe.AssetGuid, f, giulia.Guid, v));
        s.Ratings.Add(new Rating(cafe.AssetGuid, 3, mario.Guid, 3m));
    }
}
