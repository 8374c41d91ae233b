// Stand-in for the Welnonor web service (OAuth token endpoint and the REST API under /api/): does the
// service's work in memory, starting from Seed.cs, and serves uploaded pictures under /media/.
// Start: dotnet run --project stubs/Server [-- --urls http://127.0.0.1:5080]
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Welnonor.Core.Models.Response;
using Welnonor.Server;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

Seed.Fill(Api.Store);
var api = app.MapGroup("/api");
// Everything but the token, the availability check and registration needs a signed-in caller.
var user = api.MapGroup("").AddEndpointFilter(async (ctx, next) =>
{
    var me = Api.Do(() => Api.Caller(ctx.HttpContext));
    if (me == null)
        return Results.Text(JsonConvert.SerializeObject(new ResponseModel(ResponseCode.ERROR_AUTHENTICATION_REQUIRED, "Sign-in required.")),
            "application/json", statusCode: 401);
    ctx.HttpContext.Items["me"] = me;
    return await next(ctx);
});

#region Auth
api.MapPost("token", async (HttpContext c) =>
{
    var form = await c.Request.ReadFormAsync();
    return Api.Do(() =>
    {
        var s = Api.Store;
        Acc a = null;
        if (form["grant_type"] == "password")
            a = s.ByLogin(form["username"]) is Acc x && x.Password == form["password"] ? x : null;
        else if (form["grant_type"] == "refresh_token" && s.Refresh.TryGetValue(form["refresh_token"].ToString(), out var guid))
            a = s.Account(guid);
        if (a == null)
            return Results.Text("{\"error\":\"invalid_grant\"}", "application/json", statusCode: 400);

        string refresh = form["refresh_token"];
        if (form["grant_type"] == "password")
            s.Refresh[refresh = Api.NewToken()] = a.Guid;
        var access = Api.NewToken();
        s.Tokens[access] = (a.Guid, DateTime.UtcNow.AddSeconds(Api.TokenLifetime));
        a.Online = true;
        a.Profile.LastActivityDateUtc = DateTime.UtcNow;
        return Results.Text(JsonConvert.SerializeObject(new
        {
            access_token = access, refresh_token = refresh, token_type = "Bearer",
            expires_in = Api.TokenLifetime, account_guid = a.Guid, scope = ""
        }), "application/json");
    });
});

// Sign-out: the refresh token and the access token of the call stop working.
api.MapDelete("auth/deleterefreshtoken/{token}", (HttpContext c, string token) => Api.Do(() =>
{
    if (Api.Caller(c) is Acc me)
        me.Online = false;
    Api.Store.Refresh.Remove(token);
    Api.Store.Tokens.Remove(Api.BearerToken(c));
    return Api.Ok("true");
}));

api.MapGet("isserviceavailable", () => Api.Ok("true"));
#endregion

AccountApi.Map(api, user);
CatalogApi.Map(user);

#region Media
user.MapPost("media/upload/{account}/{asset?}", async (HttpContext c, string account, string asset) =>
{
    var file = await Api.File(c.Request);
    return Api.Do(() =>
    {
        var me = Api.Me(c);
        if (account != me.Guid)
            return Api.Fail("You can only upload your own pictures.");
        if (!string.IsNullOrEmpty(asset) && Api.Store.Asset(asset) == null)
            return Api.Fail("Unknown place.");
        if (file == null)
            return Api.Fail("No file received.");
        return Api.Ok(Api.Store.View(Api.AddPicture(c, me, asset, file.Value)));
    });
});

user.MapDelete("media/delete/{guid}", (HttpContext c, string guid) => Api.Do(() =>
{
    var me = Api.Me(c);
    var pic = Api.Store.Pics.FirstOrDefault(p => p.Model.PictureGuid == guid);
    if (pic == null || pic.Account != me.Guid)
        return Api.Fail("Only the owner can delete this picture.");
    Api.Store.Pics.Remove(pic);
    if (me.Profile.ProfileImageUrl == pic.Model.ImageUri)
        me.Profile.ProfileImageUrl = null;
    return Api.Ok("true");
}));

// The pictures themselves, as absolute URLs in ThumbUri / ImageUri / ProfileImageUrl point here.
app.MapGet("/media/{name}", (string name) => Api.Do(() =>
    Api.Store.Pics.FirstOrDefault(p => p.Model.ImageUri.EndsWith("/media/" + name)) is Pic p ? Results.Bytes(p.Bytes, p.Type) : Results.NotFound()));
#endregion

app.Start();
Console.WriteLine("Welnonor stand-in server listening on " + string.Join(", ", app.Urls));
app.WaitForShutdown();
