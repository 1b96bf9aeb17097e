// Stand-in for the sign-in provider (Auth0), inside the server stand-in: a plain OpenID Connect
// provider under /auth0 for the client's AddOidcAuthentication (authorization code flow with
// PKCE, response_mode query). Discovery, JWKS (an RS256 key made at start), an authorize page that
// asks for an email, token (id_token and access_token, signed JWTs), userinfo, and the
// /v2/logout URL that Pages/Authentication.razor navigates to. No passwords: whoever types an
// email is that user, as on a developer's machine.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiServer;

public static class SignIn
{
    /// <summary>
    /// Every endpoint sits under this path on the server's own host, and the issuer carries it too;
    /// Auth0 serves the same endpoints at the root of the tenant's own domain.
    /// </summary>
    public const string PathBase = "/auth0";
    /// <summary>The one client this provider knows; the client's Auth0:ClientId.</summary>
    public const string ClientId = "billingbot-client";
    const string Audience = "billingbot-api";
    const string SessionCookie = "auth0_session";
    const int Lifetime = 3600;

    /// <summary>The subject id (sub) this provider gives the user of an email.</summary>
    public static string Sub(string email) => "auth0|" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant())))[..24].ToLowerInvariant();

    record Grant(string RedirectUri, string Challenge, string Method, string Email, string[] Roles, string Scope, string? Nonce, DateTime Expires);

    public static void MapSignIn(this WebApplication app)
    {
        // The signing key is made anew at each start and kept only in memory, so tokens and the
        // JWKS from an earlier run stop verifying after a restart; Auth0 keeps its tenant's
        // signing keys until they are rotated.
        var key = RSA.Create(2048);
        var kid = Convert.ToHexString(SHA256.HashData(key.ExportRSAPublicKey()))[..16];
        // Codes, refresh tokens and sessions live only in this process's memory, so a restart
        // drops every session and refresh token; Auth0 keeps them on its side.
        var codes = new ConcurrentDictionary<string, Grant>();
        var refreshTokens = new ConcurrentDictionary<string, (string Email, string[] Roles, string Scope)>();
        var sessions = new ConcurrentDictionary<string, (string Email, string[] Roles)>();
        var store = app.Services.GetRequiredService<Store>();
        var g = app.MapGroup(PathBase);

        string Issuer(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}{c.Request.PathBase}{PathBase}";

        string Jwt(JsonObject payload)
        {
            var header = new JsonObject { ["alg"] = "RS256", ["typ"] = "JWT", ["kid"] = kid };
            var signed = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(header)) + "." + Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(payload));
            return signed + "." + Base64Url.EncodeToString(key.SignData(Encoding.ASCII.GetBytes(signed), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        JsonObject? ReadJwt(string? token)
        {
            var parts = token?.Split('.');
            if (parts is not { Length: 3 }) return null;
            try
            {
                if (!key.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)) return null;
                var payload = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1]))!.AsObject();
                return payload["exp"]!.GetValue<long>() > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? payload : null;
            }
            catch (Exception) { return null; }
        }

        // Roles the pages ask for: a sign-in gets "Tenant" once the email has a tenant in the
        // store, else "NewTenant" (the same rule Pages/Index.razor.cs applies in memory). A token
        // renewed in the same session keeps the session's roles and adds "Tenant" once the tenant
        // exists (as CreateTenant does in memory).
        string[] Roles(string email, string[]? session = null)
        {
            bool tenant;
            lock (store.Lock) tenant = store.TenantByEmail(email) != null;
            return session == null ? [tenant ? "Tenant" : "NewTenant"] : tenant ? [.. session.Union(["Tenant"])] : session;
        }

        // One role as a string; several as a list, one role claim each (Program.cs).
        static JsonNode RoleClaim(string[] roles) => roles.Length == 1 ? roles[0] : new JsonArray([.. roles.Select(r => (JsonNode?)r)]);

        JsonObject Profile(string email, JsonNode role) => new()
        {
            ["sub"] = Sub(email), ["email"] = email, ["email_verified"] = true, ["name"] = email,
            ["nickname"] = email.Split('@')[0], ["role"] = role,
        };

        IResult Tokens(HttpContext c, string email, string[] roles, string scope, string? nonce)
        {
            var iss = Issuer(c);
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var id = Profile(email, RoleClaim(roles));
            id["iss"] = iss; id["aud"] = ClientId; id["iat"] = now; id["exp"] = now + Lifetime;
            if (nonce != null) id["nonce"] = nonce;
            // The order is what Pages/Index.razor.cs reads by position: the email first, the
            // scope list (a JSON array) ninth.
            var access = new JsonObject
            {
                ["email"] = email, ["iss"] = iss, ["sub"] = Sub(email), ["aud"] = Audience, ["iat"] = now,
                ["exp"] = now + Lifetime, ["scope"] = scope, ["azp"] = ClientId,
                ["permissions"] = new JsonArray(scope.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => (JsonNode?)s).ToArray()),
                ["role"] = RoleClaim(roles),
            };
            var reply = new JsonObject
            {
                ["access_token"] = Jwt(access), ["id_token"] = Jwt(id), ["token_type"] = "Bearer",
                ["expires_in"] = Lifetime, ["scope"] = scope,
            };
            if (scope.Split(' ').Contains("offline_access"))
            {
                var rt = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
                refreshTokens[rt] = (email, roles, scope);
                reply["refresh_token"] = rt;
            }
            c.Response.Headers.CacheControl = "no-store";
            return Results.Json(reply);
        }

        static IResult Refuse(string error, string description) =>
            Results.Json(new { error, error_description = description }, statusCode: 400);

        // The redirect goes back to the client only: same host as this server, or loopback.
        static bool SafeRedirect(HttpContext c, string? uri) =>
            Uri.TryCreate(uri, UriKind.Absolute, out var u) && (u.Scheme == "http" || u.Scheme == "https")
            && (u.IsLoopback || u.Authority == c.Request.Host.Value);

        IResult SendCode(HttpContext c, IQueryCollection q, string email, string[] roles)
        {
            var code = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            codes[code] = new Grant(q["redirect_uri"]!, q["code_challenge"]!, q["code_challenge_method"].FirstOrDefault() ?? "plain",
                email, roles, q["scope"].FirstOrDefault() ?? "openid", q["nonce"].FirstOrDefault(), DateTime.UtcNow.AddMinutes(5));
            return Back(q, $"code={Uri.EscapeDataString(code)}");
        }

        static IResult Back(IQueryCollection q, string args)
        {
            var sep = q["response_mode"] == "fragment" ? "#" : (q["redirect_uri"].ToString().Contains('?') ? "&" : "?");
            var state = q["state"].FirstOrDefault();
            return Results.Redirect(q["redirect_uri"] + sep + args + (state == null ? "" : "&state=" + Uri.EscapeDataString(state)));
        }

        IResult? CheckRequest(HttpContext c, IQueryCollection q)
        {
            if (q["client_id"] != ClientId) return Results.BadRequest("Unknown client_id.");
            if (!SafeRedirect(c, q["redirect_uri"])) return Results.BadRequest("redirect_uri must point back to this server or to loopback.");
            if (q["response_type"] != "code") return Back(q, "error=unsupported_response_type");
            if (string.IsNullOrEmpty(q["code_challenge"])) return Back(q, "error=invalid_request&error_description=PKCE+code_challenge+required");
            return null;
        }

        g.MapGet("/.well-known/openid-configuration", (HttpContext c) =>
        {
            var iss = Issuer(c);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = iss, ["authorization_endpoint"] = iss + "/authorize", ["token_endpoint"] = iss + "/oauth/token",
                ["userinfo_endpoint"] = iss + "/userinfo", ["jwks_uri"] = iss + "/.well-known/jwks.json",
                ["response_types_supported"] = new[] { "code" }, ["response_modes_supported"] = new[] { "query", "fragment" },
                ["grant_types_supported"] = new[] { "authorization_code", "refresh_token" },
                ["subject_types_supported"] = new[] { "public" }, ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["scopes_supported"] = new[] { "openid", "profile", "email", "offline_access" },
                ["code_challenge_methods_supported"] = new[] { "S256", "plain" },
                ["token_endpoint_auth_methods_supported"] = new[] { "none" },
                ["claims_supported"] = new[] { "sub", "iss", "aud", "exp", "iat", "email", "email_verified", "name", "nickname", "role" },
            });
        });

        g.MapGet("/.well-known/jwks.json", () =>
        {
            var p = key.ExportParameters(false);
            return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid, n = Base64Url.EncodeToString(p.Modulus), e = Base64Url.EncodeToString(p.Exponent) } } });
        });

        g.MapGet("/authorize", (HttpContext c) =>
        {
            var q = c.Request.Query;
            if (CheckRequest(c, q) is { } refused) return refused;
            var prompt = q["prompt"].ToString();
            if (prompt != "login" && c.Request.Cookies[SessionCookie] is { } sid && sessions.TryGetValue(sid, out var session))
            {
                var roles = Roles(session.Email, session.Roles);
                sessions[sid] = (session.Email, roles);
                return SendCode(c, q, session.Email, roles);
            }
            if (prompt == "none") return Back(q, "error=login_required");
            var hidden = string.Concat(q.Select(kv => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(kv.Key)}\" value=\"{WebUtility.HtmlEncode(kv.Value.ToString())}\">"));
            return Results.Content($"""
                <!DOCTYPE html>
                <html><head><meta charset="utf-8"><title>Sign in - BillingBot (Auth0 stand-in)</title></head>
                <body style="font-family:sans-serif;max-width:24em;margin:4em auto">
                <h1>Sign in</h1>
                <p>Stand-in for Auth0: type your email to sign in.</p>
                <form method="post" action="{c.Request.PathBase}{PathBase}/authorize">{hidden}
                <label>Email <input type="email" name="email" id="email" required autofocus></label>
                <button type="submit" id="continue">Continue</button>
                </form></body></html>
                """, "text/html");
        });

        g.MapPost("/authorize", async (HttpContext c) =>
        {
            var f = await c.Request.ReadFormAsync();
            var q = new QueryCollection(f.Where(kv => kv.Key != "email").ToDictionary(kv => kv.Key, kv => kv.Value));
            if (CheckRequest(c, q) is { } refused) return refused;
            var email = f["email"].ToString().Trim();
            if (email.Length < 3 || !email.Contains('@')) return Results.BadRequest("Enter an email address.");
            var sid = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            var roles = Roles(email);
            sessions[sid] = (email, roles);
            c.Response.Cookies.Append(SessionCookie, sid, new CookieOptions { HttpOnly = true, SameSite = SameSiteMode.Lax, Path = PathBase });
            return SendCode(c, q, email, roles);
        }).DisableAntiforgery();

        g.MapPost("/oauth/token", async (HttpContext c) =>
        {
            var f = c.Request.HasFormContentType ? (IEnumerable<KeyValuePair<string, string>>)(await c.Request.ReadFormAsync()).Select(kv => KeyValuePair.Create(kv.Key, kv.Value.ToString()))
                : (await c.Request.ReadFromJsonAsync<Dictionary<string, JsonElement>>() ?? new()).Select(kv => KeyValuePair.Create(kv.Key, kv.Value.ToString()));
            var form = f.ToDictionary(kv => kv.Key, kv => kv.Value);
            string Get(string k) => form.TryGetValue(k, out var v) ? v : "";
            if (Get("client_id") != ClientId) return Refuse("invalid_client", "Unknown client_id.");
            if (Get("grant_type") == "refresh_token")
                return refreshTokens.TryGetValue(Get("refresh_token"), out var r) ? Tokens(c, r.Email, Roles(r.Email, r.Roles), r.Scope, null) : Refuse("invalid_grant", "Unknown refresh token.");
            if (Get("grant_type") != "authorization_code") return Refuse("unsupported_grant_type", "Use authorization_code or refresh_token.");
            if (!codes.TryRemove(Get("code"), out var grant) || grant.Expires < DateTime.UtcNow) return Refuse("invalid_grant", "Unknown or expired code.");
            if (grant.RedirectUri != Get("redirect_uri")) return Refuse("invalid_grant", "redirect_uri does not match.");
            var verifier = Get("code_verifier");
            var check = grant.Method == "S256" ? Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) : verifier;
            if (verifier.Length == 0 || check != grant.Challenge) return Refuse("invalid_grant", "PKCE verification failed.");
            return Tokens(c, grant.Email, grant.Roles, grant.Scope, grant.Nonce);
        }).DisableAntiforgery();

        g.MapGet("/userinfo", (HttpContext c) =>
        {
            var auth = c.Request.Headers.Authorization.ToString();
            var claims = auth.StartsWith("Bearer ") ? ReadJwt(auth[7..]) : null;
            if (claims?["email"]?.GetValue<string>() is not { } email) return Results.Unauthorized();
            return Results.Json(Profile(email, claims["role"]!.DeepClone()));
        });

        // Ends the session and clears the client's stored sign-in, then goes back to the client
        // root (or to returnTo when it points back to this server).
        g.MapGet("/v2/logout", (HttpContext c) =>
        {
            if (c.Request.Cookies[SessionCookie] is { } sid) sessions.TryRemove(sid, out _);
            c.Response.Cookies.Delete(SessionCookie, new CookieOptions { Path = PathBase });
            var back = c.Request.Query["returnTo"].ToString();
            if (!SafeRedirect(c, back)) back = c.Request.PathBase + "/";
            return Results.Content($$"""
                <!DOCTYPE html>
                <html><head><meta charset="utf-8"><title>Signed out</title></head><body><p>Signed out.</p>
                <script>
                for (const s of [sessionStorage, localStorage])
                  for (const k of Object.keys(s)) if (k.startsWith('oidc.')) s.removeItem(k);
                location.replace({{JsonSerializer.Serialize(back)}});
                </script></body></html>
                """, "text/html");
        });
    }
}
