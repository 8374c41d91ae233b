// Stand-in for the Welnonor web service: helpers shared by its routes (the store and its lock, the
// answers in the service's ResponseModel form, reading requests, storing pictures).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Welnonor.Core.Models.Response;

namespace Welnonor.Server;

/// <summary>Shared helpers of the routes: the store, the lock, answers, request reading.</summary>
public static class Api
{
    public static readonly Store Store = new Store();
    public static readonly int TokenLifetime =
        int.TryParse(Environment.GetEnvironmentVariable("WELNONOR_TOKEN_LIFETIME"), out var t) && t > 0 ? t : 3600;

    /// <summary>Leaves out getter-only properties: some of the app's call app code (Translate).</summary>
    class WritableOnly : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var p = base.CreateProperty(member, memberSerialization);
            if (!p.Writable)
                p.Ignored = true;
            return p;
        }
    }
    static readonly JsonSerializerSettings _out = new JsonSerializerSettings { ContractResolver = new WritableOnly() };

    public static T Do<T>(Func<T> work)
    {
        lock (Store.Lock)
            return work();
    }

    public static IResult Answer(ResponseCode code, string message) =>
        Results.Text(JsonConvert.SerializeObject(new ResponseModel(code, message)), "application/json");

    /// <summary>Success; a string goes as it is, anything else as its JSON.</summary>
    public static IResult Ok(object payload) =>
        Answer(ResponseCode.OK, payload as string ?? JsonConvert.SerializeObject(payload, _out));

    public static IResult Fail(string message) => Answer(ResponseCode.ERROR_GENERIC, message);

    public static string NewToken() => Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

    public static string BearerToken(HttpContext c) =>
        c.Request.Headers.Authorization.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "";

    /// <summary>The account whose valid access token the call carries, or null.</summary>
    public static Acc Caller(HttpContext c) =>
        Store.Tokens.TryGetValue(BearerToken(c), out var t) && t.Expires > DateTime.UtcNow ? Store.Account(t.Account) : null;

    public static Acc Me(HttpContext c) => (Acc)c.Items["me"];

    public static async Task<T> Body<T>(HttpRequest r)
    {
        using var reader = new StreamReader(r.Body);
        try { return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync()); }
        catch (JsonException) { return default; }
    }

    /// <summary>The multipart part named "file" (or the only one): its bytes and file name.</summary>
    public static async Task<(byte[] Bytes, string Name)?> File(HttpRequest r)
    {
        if (!r.HasFormContentType)
            return null;
        var form = await r.ReadFormAsync();
        var f = form.Files.GetFile("file") ?? form.Files.FirstOrDefault();
        if (f == null)
            return null;
        using var ms = new MemoryStream();
        await f.CopyToAsync(ms);
        return (ms.ToArray(), f.FileName?.Trim('"'));
    }

    public static Pic AddPicture(HttpContext c, Acc owner, string asset, (byte[] Bytes, string Name) file)
    {
        var guid = Guid.NewGuid().ToString();
        var ext = Path.GetExtension(file.Name ?? "").ToLowerInvariant();
        var url = $"{c.Request.Scheme}://{c.Request.Host}/media/{guid}{(ext == "" ? ".png" : ext)}";
        var pic = new Pic
        {
            Account = owner.Guid, Asset = string.IsNullOrEmpty(asset) ? null : asset, Bytes = file.Bytes,
            Type = new FileExtensionContentTypeProvider().TryGetContentType(url, out var type) ? type : "application/octet-stream",
            Model = new Welnonor.Models.PictureModel
            {
                Id = Store.NextId(), PictureGuid = guid, ThumbUri = url, ImageUri = url, Description = file.Name, CreatedOnUtc = DateTime.UtcNow
            }
        };
        Store.Pics.Add(pic);
        return pic;
    }

    public static double Num(string s) => double.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>A search segment as typed: the app URL-encodes it (a '+' may stand for a space).</summary>
    public static string SearchText(string s) => (s ?? "").Replace('+', ' ').Trim();

    public static decimal Metres(double m) => Math.Round((decimal)m);
}
