using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensions.Msal;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

internal static class SignInService
{
    private static MsalCacheHelper cacheHelper = null;
    private static IPublicClientApplication clientApp = null;
    private static OpenIdConnectConfiguration openIdConfiguration = null;

    // authConst

    private static readonly string TenantName = StringResolver.GetString(-1079738599);

    private static readonly string TenantDomain = TenantName + StringResolver.GetString(-1079738585);

    private static readonly string HostName = TenantName + StringResolver.GetString(-1079738576);

    private static readonly string ClientId = StringResolver.GetString(-1079738660);

    private static readonly string TenantId = StringResolver.GetString(-1079738639);

    private static readonly string RedirectUri = StringResolver.GetString(-1079738714) + HostName + StringResolver.GetString(-1079738697);

    /// <summary>
    /// Lower-cased once here; ValidateIdToken compares the token's "iss" claim against this exact
    /// string.
    /// </summary>
    private static readonly string Issuer = (StringResolver.GetString(-1079738714) + HostName + StringResolver.GetString(-1079738788) + TenantId + StringResolver.GetString(-1079738796)).ToLowerInvariant();

    private static readonly string MetadataAddress = StringResolver.GetString(-1079738714) + HostName + StringResolver.GetString(-1079738788) + TenantDomain + StringResolver.GetString(-1079738777);

    private static readonly string[] Scopes = new string[] { StringResolver.GetString(-1079738840) };

    private static readonly System.Collections.Generic.KeyValuePair<string, string> KeyringAttribute1 = new System.Collections.Generic.KeyValuePair<string, string>(StringResolver.GetString(-1079738913), StringResolver.GetString(-1079764531));

    private static readonly System.Collections.Generic.KeyValuePair<string, string> KeyringAttribute2 = new System.Collections.Generic.KeyValuePair<string, string>(StringResolver.GetString(-1079738927), StringResolver.GetString(-1079738599));

    private static readonly string AuthorityBase = StringResolver.GetString(-1079738714) + HostName + StringResolver.GetString(-1079738882) + TenantDomain + StringResolver.GetString(-1079738788);

    private static readonly string SignInAuthority = AuthorityBase + StringResolver.GetString(-1079738894);

    private static readonly string ProfileAuthority = AuthorityBase + StringResolver.GetString(-1079738982);

    private static readonly string PasswordResetAuthority = AuthorityBase + StringResolver.GetString(-1079738976);

    // authVars

    private static string statusMessage = StringResolver.GetString(-1079739068);

    // Authenticate Functions

    public static async Task<bool> InitializeAsync()
    {
        try
        {
            // The client, token cache and signing keys must exist before the device handlers are
            // attached, because a response can trigger sign-in and token validation.
            await SignInService.CreateClientAsync(false);

            DeviceSession.AddErrorOccurred(new EventHandler<ErrorEventArgs>(SignInService.OnErrorOccurred));
            DeviceSession.AddCommandResponded(new EventHandler<RecordState>(SignInService.OnCommandResponded));

            // Connect is called only when not already connected. Either way the method returns
            // true, since a failed connection only changes the status message.
            if (!DeviceSession.IsConnected() && !DeviceSession.Connect())
            {
                SignInService.SetStatusMessage(StringResolver.GetString(-1079738377));
            }
            else
            {
                SignInService.SetStatusMessage(StringResolver.GetString(-1079738453));
            }

            return true;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);

            return false;
        }
    }

    private static IPublicClientApplication GetClient()
    {
        return clientApp;
    }

    // Events

    private static EventHandler<string> statusChanged;

    public static void AddStatusHandler(EventHandler<string> value)
    {
        EventHandler<string> handler = SignInService.statusChanged;

        EventHandler<string> oldHandler;

        // Lock-free subscribe: recombine and retry until no other thread has swapped the delegate
        // between the read and the CompareExchange, so concurrent adds are never lost.
        do
        {
            oldHandler = handler;

            EventHandler<string> newHandler = (EventHandler<string>)Delegate.Combine(oldHandler, value);

            handler = Interlocked.CompareExchange(ref SignInService.statusChanged, newHandler, oldHandler);
        }
        while (handler != oldHandler);
    }

    public static void RemoveStatusHandler(EventHandler<string> value)
    {
        EventHandler<string> handler = SignInService.statusChanged;

        EventHandler<string> oldHandler;

        // Same compare-and-swap loop as AddStatusHandler. Removing a handler that was never added
        // leaves the list unchanged.
        do
        {
            oldHandler = handler;

            EventHandler<string> newHandler = (EventHandler<string>)Delegate.Remove(oldHandler, value);

            handler = Interlocked.CompareExchange(ref SignInService.statusChanged, newHandler, oldHandler);
        }
        while (handler != oldHandler);
    }

    // Variables

    private static RecordState lastRecord;

    public static bool HasCachedResult()
    {
        return SignInService.lastRecord != null;
    }

    public static string GetStoredToken()
    {
        RecordState result = SignInService.lastRecord;

        // This returns null when no kind-0 response has been received or the last error cleared
        // it.
        return result?.GetSubtitle();
    }

    public static string GetStatusMessage()
    {
        return SignInService.statusMessage;
    }

    private static void SetStatusMessage(string value)
    {
        SignInService.statusMessage = value;
    }

    public static async Task<bool> TrySignInAsync(IntPtr? parentWindow, bool interactive)
    {
        if (!DeviceSession.CanSendCommand())
        {
            return false;
        }

        AuthenticationResult result = null;

        bool uiRequired = false;

        try
        {
            var accounts = await ((IClientApplicationBase)SignInService.GetClient()).GetAccountsAsync();

            var firstAccount = accounts.FirstOrDefault();

            // A silent attempt with no cached account can't succeed, so return before calling the
            // identity service.
            if (!interactive && firstAccount == null)
            {
                return false;
            }

            // A null account here makes the silent call throw MsalUiRequiredException, which moves
            // an interactive call on to the dialog below.
            result = await ((IClientApplicationBase)SignInService.GetClient()).AcquireTokenSilent(SignInService.Scopes, firstAccount).ExecuteAsync();
        }
        catch (MsalUiRequiredException)
        {
            uiRequired = true;
        }
        catch (Exception ex)
        {
            // Other silent failures are logged only. uiRequired stays false, so no dialog is shown
            // and the method returns false.
            Logger.LogError(string.Format(StringResolver.GetString(-1079738438), Environment.NewLine, ex), string.Empty);
        }

        if (uiRequired)
        {
            try
            {
                // Non-interactive callers never get a dialog, even when one is required.
                if (!interactive)
                {
                    return false;
                }

                // Null parent window falls back to IntPtr.Zero, so the sign-in dialog opens with
                // no owner window.
                result = await SignInService.GetClient().AcquireTokenInteractive(SignInService.Scopes).WithParentActivityOrWindow(parentWindow ?? IntPtr.Zero).WithUseEmbeddedWebView(true).ExecuteAsync();
            }
            catch (MsalException ex)
            {
                try
                {
                    // An interactive failure whose message carries this marker gets one retry
                    // against the password-reset authority with account selection. Any other
                    // failure is only logged and result stays null.
                    if (ex.Message.Contains(StringResolver.GetString(-1079738514)))
                    {
                        result = await SignInService.GetClient().AcquireTokenInteractive(SignInService.Scopes).WithParentActivityOrWindow(parentWindow ?? IntPtr.Zero).WithPrompt(Prompt.SelectAccount).WithB2CAuthority(SignInService.PasswordResetAuthority).ExecuteAsync();
                    }
                    else
                    {
                        Logger.LogError(string.Format(StringResolver.GetString(-1079738500), Environment.NewLine, ex), string.Empty);
                    }
                }
                catch (Exception ex1)
                {
                    Logger.LogError(string.Format(StringResolver.GetString(-1079738500), Environment.NewLine, ex1), string.Empty);
                }
            }
        }

        // The ID token goes to the device session only on success. Its reply arrives later through
        // OnCommandResponded.
        if (result != null)
        {
            DeviceSession.SendSyncToken(result.IdToken);
        }

        return result != null;
    }

    public static ClaimsPrincipal ValidateIdToken(string token)
    {
        try
        {
            // This throws NullReferenceException, which is logged below, if CreateClientAsync has
            // not finished and openIdConfiguration is still null. Any failure to validate returns
            // null rather than throwing.
            TokenValidationParameters tvps = new TokenValidationParameters
            {
                ValidIssuer = SignInService.Issuer,
                ValidAudiences = new string[] { SignInService.ClientId },
                IssuerSigningKeys = SignInService.openIdConfiguration.SigningKeys
            };

            return new JwtSecurityTokenHandler().ValidateToken(token, tvps, out _);
        }
        catch (Exception ex)
        {
            Logger.LogError(string.Format(StringResolver.GetString(-1079739034), Environment.NewLine, ex), string.Empty);

            return null;
        }
    }

    // Helpers

    public static async Task ClearAccountsAsync()
    {
        var accounts = await ((IClientApplicationBase)SignInService.GetClient()).GetAccountsAsync();

        // Only the first cached account is removed. Any others stay in the cache.
        if (accounts.Any())
        {
            await ((IClientApplicationBase)SignInService.GetClient()).RemoveAsync(accounts.FirstOrDefault());
        }
    }

    public static async Task ResetPasswordAsync(System.IntPtr? parentWindow)
    {
        try
        {
            // NoPrompt uses the signed-in session with the profile authority. A silent,
            // non-interactive sign-in then refreshes the token and sends it to the device.
            await SignInService.GetClient().AcquireTokenInteractive(SignInService.Scopes).WithParentActivityOrWindow(parentWindow ?? IntPtr.Zero).WithB2CAuthority(SignInService.ProfileAuthority).WithPrompt(Prompt.NoPrompt).ExecuteAsync();

            await SignInService.TrySignInAsync(parentWindow, false);
        }
        catch (Exception ex)
        {
            // On failure the cached account is dropped, so the next TrySignInAsync has no account
            // and needs a dialog.
            await SignInService.ClearAccountsAsync();

            Logger.LogError(string.Format(StringResolver.GetString(-1079740360), SignInService.ProfileAuthority, Environment.NewLine, ex), string.Empty);
        }
    }

    // Events handlers

    private static void OnCommandResponded(object sender, RecordState record)
    {
        // Only kind 0 is stored as the last record. Other kinds are logged, and listeners are
        // still notified with the unchanged status message.
        if (record.GetKind() == 0)
        {
            SignInService.lastRecord = record;

            SignInService.SetStatusMessage(StringResolver.GetString(-1079739134));
        }
        else
        {
            Logger.LogError(string.Format(StringResolver.GetString(-1079739118), record.GetKind()), string.Empty);
        }

        SignInService.statusChanged?.Invoke(null, SignInService.GetStatusMessage());
    }

    private static void OnErrorOccurred(object sender, ErrorEventArgs args)
    {
        // The cached record is dropped before reconnecting, so HasCachedResult and GetStoredToken
        // report nothing until a new kind-0 response arrives.
        SignInService.lastRecord = null;

        SignInService.SetStatusMessage(StringResolver.GetString(-1079739087));

        SignInService.statusChanged?.Invoke(null, SignInService.GetStatusMessage());

        // The reconnect result is ignored. Another failure raises this handler again.
        DeviceSession.Connect();
    }

    // async taskers

    internal static async Task CreateClientAsync(bool useBroker)
    {
        // The token cache is persisted in the device data folder and protected by the platform
        // store (keyring or keychain) named here.
        SignInService.cacheHelper = await MsalCacheHelper.CreateAsync(new StorageCreationPropertiesBuilder(StringResolver.GetString(-1079740162), DeviceSession.GetDataFolder()).WithLinuxKeyring(StringResolver.GetString(-1079740259), StringResolver.GetString(-1079740240), StringResolver.GetString(-1079740350), SignInService.KeyringAttribute1, SignInService.KeyringAttribute2).WithMacKeyChain(StringResolver.GetString(-1079740298), StringResolver.GetString(-1079740393)).Build());

        var builder = PublicClientApplicationBuilder.Create(SignInService.ClientId).WithRedirectUri(SignInService.RedirectUri).WithB2CAuthority(SignInService.SignInAuthority);

        if (useBroker)
        {
            // The broker needs experimental features enabled on this builder before WithBroker.
            builder.WithExperimentalFeatures(true);

            builder.WithBroker(true);
        }

        SignInService.clientApp = builder.Build();

        // Registered after Build so that the cache is bound to this client's user token cache.
        SignInService.cacheHelper.RegisterCache(SignInService.clientApp.UserTokenCache);

        var configMgr = new ConfigurationManager<OpenIdConnectConfiguration>(SignInService.MetadataAddress, new OpenIdConnectConfigurationRetriever());

        // Signing keys are fetched once at creation and never refreshed here, so ValidateIdToken
        // keeps using this snapshot.
        var result = await configMgr.GetConfigurationAsync(CancellationToken.None);

        SignInService.openIdConfiguration = result;
    }
}
