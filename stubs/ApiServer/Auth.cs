// Part of the stand-in for the API server (not the real one): a minimal OpenID Connect provider (code + PKCE) on the same origin.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;
using PrinoZa.Shared.Models;

namespace ApiServer;

public static class AuthEndpoints
{
    record Grant(Employee Emp, string ClientId, string RedirectUri, string Challenge, string Nonce, string Scope, DateTime Expires);
    static readonly RSA Key = RSA.Create(2048);
    static readonly string Kid = Convert.ToHexString(SHA256.HashData(Key.ExportRSAPublicKey()))[..16];
    static readonly ConcurrentDictionary<string, Grant> Codes = new();
    static readonly ConcurrentDictionary<string, (Employee Emp, DateTime Expires)> Tokens = new();
    static readonly ConcurrentDictionary<string, string> Sessions = new(); // session cookie -> e-mail, for prompt=none
    const string Cookie = "standin_session";
    static readonly string[] Fields = ["client_id", "redirect_uri", "response_type", "response_mode", "scope", "state", "nonce", "code_challenge", "code_challenge_method"];

    public static void MapAuth(this WebApplication app)
    {
        app.MapGet("/.well-known/openid-configuration", (HttpRequest r) =>
        {
            var i = Issuer(r);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = i, ["authorization_endpoint"] = i + "/connect/authorize", ["token_endpoint"] = i + "/connect/token",
                ["userinfo_endpoint"] = i + "/connect/userinfo", ["end_session_endpoint"] = i + "/connect/endsession", ["jwks_uri"] = i + "/connect/jwks",
                ["response_types_supported"] = new[] { "code" }, ["response_modes_supported"] = new[] { "query", "fragment" },
                ["grant_types_supported"] = new[] { "authorization_code" }, ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" }, ["scopes_supported"] = new[] { "openid", "profile" },
                ["claims_supported"] = new[] { "sub", "name", "preferred_username" }, ["code_challenge_methods_supported"] = new[] { "S256" },
                ["token_endpoint_auth_methods_supported"] = new[] { "none" },
            });
        });
        app.MapGet("/connect/jwks", () =>
        {
            var p = Key.ExportParameters(false);
            return new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = Kid, n = B64(p.Modulus), e = B64(p.Exponent) } } };
        });
        app.MapGet("/connect/authorize", (HttpRequest r, Store s) =>
        {
            var q = Fields.ToDictionary(f => f, f => (string)r.Query[f]);
            if (r.Query["prompt"] != "none") return Form(q, null);
            var emp = r.Cookies.TryGetValue(Cookie, out var c) && Sessions.TryGetValue(c, out var mail) ? s.EmployeeByEmail(mail) : null;
            return emp == null ? Back(q, new() { ["error"] = "login_required", ["state"] = q["state"] }) : Issue(q, emp);
        });
        app.MapPost("/connect/authorize", async (HttpContext ctx, Store s) =>
        {
            var f = await ctx.Request.ReadFormAsync();
            var q = Fields.ToDictionary(k => k, k => (string)f[k]);
            var email = ((string)f["email"])?.Trim();
            var emp = s.EmployeeByEmail(email);
            if (emp == null) return Form(q, $"No employee has the e-mail \"{email}\".");
            var sid = Token();
            Sessions[sid] = emp.EmpEmail;
            ctx.Response.Cookies.Append(Cookie, sid, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax });
            return Issue(q, emp);
        });
        app.MapPost("/connect/token", async (HttpRequest r) =>
        {
            var f = await r.ReadFormAsync();
            // Only the authorization_code grant is accepted, and the client itself is not
            // authenticated, as the discovery document's auth method "none" states. No refresh
            // token is ever issued.
            if (f["grant_type"] != "authorization_code" || !Codes.TryRemove((string)f["code"] ?? "", out var g) || g.Expires < DateTime.UtcNow
                || g.RedirectUri != f["redirect_uri"] || g.ClientId != f["client_id"]
                || B64(SHA256.HashData(Encoding.ASCII.GetBytes((string)f["code_verifier"] ?? ""))) != g.Challenge)
                return Results.BadRequest(new { error = "invalid_grant" });
            var now = DateTimeOffset.UtcNow;
            var claims = new Dictionary<string, object>
            {
                ["iss"] = Issuer(r), ["sub"] = g.Emp.EmpNumber.ToString(), ["aud"] = g.ClientId, ["iat"] = now.ToUnixTimeSeconds(),
                ["exp"] = now.AddHours(1).ToUnixTimeSeconds(), ["name"] = g.Emp.EmpNickName, ["preferred_username"] = g.Emp.EmpEmail,
            };
            var access = Jwt(new Dictionary<string, object>(claims) { ["scope"] = g.Scope });
            if (g.Nonce != null) claims["nonce"] = g.Nonce;
            Tokens[access] = (g.Emp, now.AddHours(1).UtcDateTime);
            return Results.Json(new { access_token = access, token_type = "Bearer", expires_in = 3600, id_token = Jwt(claims), scope = g.Scope });
        });
        app.MapMethods("/connect/userinfo", ["GET", "POST"], (HttpRequest r) =>
        {
            var h = (string)r.Headers.Authorization;
            if (h?.StartsWith("Bearer ") != true || !Tokens.TryGetValue(h[7..], out var t) || t.Expires < DateTime.UtcNow) return Results.Unauthorized();
            return Results.Json(new Dictionary<string, object> { ["sub"] = t.Emp.EmpNumber.ToString(), ["name"] = t.Emp.EmpNickName, ["preferred_username"] = t.Emp.EmpEmail });
        });
        app.MapGet("/connect/endsession", (HttpContext ctx) =>
        {
            if (ctx.Request.Cookies.TryGetValue(Cookie, out var c)) Sessions.TryRemove(c, out _);
            ctx.Response.Cookies.Delete(Cookie);
            string uri = ctx.Request.Query["post_logout_redirect_uri"], state = ctx.Request.Query["state"];
            if (string.IsNullOrEmpty(uri)) return Results.Content("<!DOCTYPE html><p>You are signed out.</p>", "text/html");
            return Results.Redirect(state == null ? uri : QueryHelpers.AddQueryString(uri, "state", state));
        });
    }

    static IResult Issue(Dictionary<string, string> q, Employee emp)
    {
        // Only the code flow with PKCE S256 is served. The PKCE plain method and the implicit and
        // hybrid flows of OpenID Connect are refused with invalid_request.
        if (q["response_type"] != "code" || q["code_challenge_method"] != "S256" || string.IsNullOrEmpty(q["code_challenge"]))
            return Back(q, new() { ["error"] = "invalid_request", ["error_description"] = "code flow with PKCE S256 only", ["state"] = q["state"] });
        var code = Token();
        Codes[code] = new Grant(emp, q["client_id"], q["redirect_uri"], q["code_challenge"], q["nonce"], q["scope"], DateTime.UtcNow.AddMinutes(5));
        return Back(q, new() { ["code"] = code, ["state"] = q["state"] });
    }

    // Redirects to redirect_uri with the answer in the query, or in the fragment when response_mode=fragment.
    static IResult Back(Dictionary<string, string> q, Dictionary<string, string> answer)
    {
        if (string.IsNullOrEmpty(q["redirect_uri"])) return Results.BadRequest("redirect_uri is missing");
        var pairs = answer.Where(a => a.Value != null).ToDictionary();
        return Results.Redirect(q["response_mode"] == "fragment"
            ? q["redirect_uri"] + "#" + string.Join("&", pairs.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)))
            : QueryHelpers.AddQueryString(q["redirect_uri"], pairs));
    }

    /// <summary>
    /// The user signs in with an e-mail address alone. No password or other credential is checked,
    /// unlike an OpenID Connect provider, which authenticates the user.
    /// </summary>
    static IResult Form(Dictionary<string, string> q, string error)
    {
        var hidden = string.Concat(q.Where(p => p.Value != null).Select(p => $"<input type=\"hidden\" name=\"{p.Key}\" value=\"{WebUtility.HtmlEncode(p.Value)}\">"));
        var err = error == null ? "" : $"<p style=\"color:#b00\">{WebUtility.HtmlEncode(error)}</p>";
        return Results.Content($"""
            <!DOCTYPE html><html><head><meta charset="utf-8"><title>Sign in</title></head>
            <body style="font-family:sans-serif;max-width:24em;margin:4em auto"><h2>Sign in</h2>{err}
            <form method="post" action="/connect/authorize">{hidden}<label>E-mail <input type="email" name="email" autofocus required style="width:100%"></label>
            <p><button type="submit">Sign in</button></p></form><p style="color:#666">Stand-in sign-in service: no password.</p></body></html>
            """, "text/html");
    }

    static string Issuer(HttpRequest r) => $"{r.Scheme}://{r.Host}{r.PathBase}";
    static string B64(byte[] b) => Base64Url.EncodeToString(b);
    static string Token() => B64(RandomNumberGenerator.GetBytes(32));

    static string Jwt(Dictionary<string, object> payload)
    {
        var data = B64(JsonSerializer.SerializeToUtf8Bytes(new { alg = "RS256", typ = "JWT", kid = Kid })) + "." + B64(JsonSerializer.SerializeToUtf8Bytes(payload));
        return data + "." + B64(Key.SignData(Encoding.ASCII.GetBytes(data), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }
}
