// Stand-in for the sign-in service (an OpenID Connect provider, not rebuilt): only what the app's OpenIdService calls.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;

namespace RenroFen.WebApi
{
    /// <summary>
    /// Under {server}/signin, the app's OpenID base address: jwks (an RSA key made at start), auth
    /// (hybrid flow `code id_token`: a plain form where the user types e-mail, given and family
    /// name, answered by a redirect to the app's callback; Cancel refuses), token
    /// (authorization_code with PKCE, refresh_token), userinfo and session/end. Codes and tokens are
    /// RS256 JWTs it signs, so it keeps nothing; access tokens live tokenLifetime seconds.
    /// </summary>
    public class SignIn
    {
        private const string Base = "/signin";
        private static readonly string[] UserFields = { "email", "given_name", "family_name" };
        private static readonly string[] Kept = { "sub", "aud", "nonce", "email", "given_name", "family_name" };

        private readonly RSA _rsa = RSA.Create(2048);
        private readonly SigningCredentials _credentials;
        private readonly int _lifetime;

        public SignIn(int lifetime)
        {
            _lifetime = lifetime;
            _credentials = new SigningCredentials(new RsaSecurityKey(_rsa) { KeyId = "signin" }, SecurityAlgorithms.RsaSha256);
        }

        private static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public void Map(WebApplication app)
        {
            app.MapGet(Base + "/jwks", () =>
            {
                var key = _rsa.ExportParameters(false);
                return WebApiServer.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = "signin", n = Base64UrlEncoder.Encode(key.Modulus), e = Base64UrlEncoder.Encode(key.Exponent) } } });
            });
            app.MapGet(Base + "/auth", (HttpRequest request) =>
            {
                var query = request.Query;
                if (query.ContainsKey("error"))
                    return Redirect(query["redirect_uri"], ("error", "access_denied"), ("state", query["state"]));
                if (string.IsNullOrEmpty(query["email"]))
                    return Results.Content(Form(query), "text/html");

                var user = new JwtPayload { ["sub"] = query["email"].ToString().ToLowerInvariant(), ["aud"] = query["client_id"].ToString(), ["nonce"] = query["nonce"].ToString() };
                foreach (var field in UserFields)
                    user[field] = query[field].ToString();
                // The code is a signed JWT valid for 300 seconds, and nothing records that it was
                // used, so this stub accepts the same code again until it expires, unlike OAuth
                // 2.0, where an authorization code may be exchanged only once.
                var code = Sign(Claims(user, ("use", "code"), ("code_challenge", query["code_challenge"].ToString()), ("exp", Now + 300)));
                return Redirect(query["redirect_uri"], ("code", code), ("id_token", IdToken(request, user, ("c_hash", Hash(code)))), ("state", query["state"]));
            });
            app.MapPost(Base + "/token", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                // This stub reads neither client_id nor a client secret, and it does not compare
                // redirect_uri with the one of the authorization request, unlike OAuth 2.0, whose
                // token endpoint checks both.
                var grant = form["grant_type"] == "refresh_token" ? Read(form["refresh_token"], "refresh") : Read(form["code"], "code");
                if (grant == null || grant.ContainsKey("code_challenge")
                    && (string)grant["code_challenge"] != Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))))
                    return Results.BadRequest(new { error = "invalid_grant" });

                var accessToken = Sign(Claims(grant, ("use", "access"), ("exp", Now + _lifetime)));
                return WebApiServer.Json(new
                {
                    access_token = accessToken,
                    token_type = "Bearer",
                    expires_in = _lifetime,
                    refresh_token = Sign(Claims(grant, ("use", "refresh"), ("exp", Now + 30 * 24 * 3600))),
                    id_token = IdToken(request, grant, ("at_hash", Hash(accessToken)))
                });
            });
            app.MapGet(Base + "/userinfo", (HttpRequest request) =>
            {
                var user = User(request);
                return user == null ? Results.Unauthorized() : WebApiServer.Json(Claims(user).Where(claim => claim.Key != "aud" && claim.Key != "nonce").ToDictionary(claim => claim.Key, claim => claim.Value));
            });
            // This stub follows any post_logout_redirect_uri, unlike OpenID Connect RP-Initiated
            // Logout, where the provider redirects only to a URI registered for the client.
            app.MapGet(Base + "/session/end", (string post_logout_redirect_uri) => Results.Redirect(post_logout_redirect_uri));
        }

        /// <summary>The claims of the valid access token the request carries as its bearer, else null.</summary>
        public JwtPayload User(HttpRequest request)
        {
            var authorization = request.Headers.Authorization.ToString();
            return authorization.StartsWith("Bearer ", StringComparison.Ordinal) ? Read(authorization.Substring(7), "access") : null;
        }

        private JwtPayload Read(string token, string use)
        {
            try
            {
                new JwtSecurityTokenHandler().ValidateToken(token, new TokenValidationParameters { IssuerSigningKey = _credentials.Key, ValidateIssuer = false, ValidateAudience = false }, out var valid);
                var payload = ((JwtSecurityToken)valid).Payload;
                return use.Equals(payload["use"]) ? payload : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string Sign(JwtPayload payload) => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(new JwtHeader(_credentials), payload));

        private string IdToken(HttpRequest request, JwtPayload user, (string, object) hash) =>
            Sign(Claims(user, ("iss", $"{request.Scheme}://{request.Host}{request.PathBase}{Base}"), ("iat", Now), ("exp", Now + _lifetime), hash));

        /// <summary>The user's claims (and the client and nonce they were asked for) with more.</summary>
        private static JwtPayload Claims(JwtPayload from, params (string Name, object Value)[] more)
        {
            var payload = new JwtPayload();
            foreach (var name in Kept.Where(from.ContainsKey))
                payload[name] = from[name];
            foreach (var (name, value) in more)
                payload[name] = value;
            return payload;
        }

        /// <summary>The left half of the SHA-256 of the value (c_hash, at_hash of an RS256 id_token).</summary>
        private static string Hash(string value) => Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(value)).Take(16).ToArray());

        private static IResult Redirect(string callback, params (string Name, string Value)[] parameters) =>
            Results.Redirect(callback + "#" + string.Join("&", parameters.Select(parameter => parameter.Name + "=" + Uri.EscapeDataString(parameter.Value ?? string.Empty))));

        private static string Form(IQueryCollection query) =>
            "<form action=\"auth\">" + string.Concat(query.Where(parameter => !UserFields.Contains(parameter.Key))
                .Select(parameter => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(parameter.Key)}\" value=\"{WebUtility.HtmlEncode(parameter.Value)}\">"))
            + "E-mail <input name=\"email\"> Given name <input name=\"given_name\"> Family name <input name=\"family_name\">"
            + " <button>Sign in</button> <button name=\"error\" value=\"access_denied\">Cancel</button></form>";
    }
}
