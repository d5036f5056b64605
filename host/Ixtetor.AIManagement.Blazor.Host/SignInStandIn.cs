// Stand-in for the sign-in service: every visitor is signed in as the one user of the "SignInStandIn"
// settings, holding the permissions that those settings grant.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Ixtetor.Vcp.Authorization;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace Ixtetor.AIManagement.Blazor.Host;

public class SignInStandIn : AuthenticationHandler<AuthenticationSchemeOptions>
{
    public const string SchemeName = "SignInStandIn";

    private readonly IConfiguration _configuration;

    public SignInStandIn(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
        : base(options, logger, encoder)
    {
        _configuration = configuration;
    }

    /// <summary>
    /// Builds the principal from the "SignInStandIn" configuration section. UserName falls back to
    /// "admin" and UserId falls back to the text of Guid.Empty. Each entry of the
    /// GrantedPermissions string array becomes one permission claim.
    /// </summary>
    public static ClaimsPrincipal CreatePrincipal(IConfiguration configuration)
    {
        var section = configuration.GetSection(SchemeName);
        var userName = section["UserName"] ?? "admin";
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, section["UserId"] ?? Guid.Empty.ToString()),
            new(ClaimTypes.Name, userName)
        };
        claims.AddRange(section.GetSection("GrantedPermissions").Get<string[]>()!.Select(p => new Claim(VcpClaimTypes.Permission, p)));
        // Passing the scheme name as the authentication type makes the identity report
        // IsAuthenticated as true; an identity built without one reports false.
        return new ClaimsPrincipal(new ClaimsIdentity(claims, SchemeName));
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // Builds a new principal from the current configuration values on every call, and always
        // returns success; no failure or no-result path exists.
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(CreatePrincipal(_configuration), SchemeName)));
    }
}
