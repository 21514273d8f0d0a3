/*
 * Wraps Sign in with Apple: Init creates the native auth manager only where the platform supports
 * it, then InitializeLogin either rechecks a stored Apple user ID or tries a silent quick login.
 * The user ID is kept in PlayerPrefs under one key. It is written on successful logins and deleted
 * on revocation, on a Revoked or NotFound state, and on LoginOut. Every successful path ends in
 * SetupGameMenu, which fires OnLoginCallBack once, clears it, and passes the credential to
 * SetupAppleData for logging. Update forwards to the manager, and the asynchronous callbacks
 * registered below depend on it. The private login methods expect Init to have run on a supported
 * platform.
 */
using UnityEngine;
using SolreLor;
using AppleAuth;
using AppleAuth.Enums;
using AppleAuth.Extensions;
using AppleAuth.Interfaces;
using AppleAuth.Native;
using System.Text;

public class AppleLoginManager : TSingleton<AppleLoginManager>
{
    /// <summary>
    /// PlayerPrefs key for the last Apple user ID. Whether it exists decides if InitializeLogin
    /// checks credential state or attempts a quick login.
    /// </summary>
    private const string AppleUserIdKey = "AppleUserId";
    /// <summary>
    /// Stays null on unsupported platforms. InitializeLogin and Update check for that.
    /// CheckCredentialStatusForUserId, AttemptQuickLogin and SignInWithApple use it directly, so
    /// they are only reached after Init on a supported platform.
    /// </summary>
    private IAppleAuthManager _appleAuthManager;

    /// <summary>
    /// One-shot listener. SetupGameMenu invokes it with the user ID and then sets it to null, so a
    /// caller must reassign it before each login it wants to hear about.
    /// </summary>
    public System.Action<string> OnLoginCallBack;

    public void Init()
    {
        // If the current platform is supported
        if (AppleAuthManager.IsCurrentPlatformSupported)
        {
            // Creates a default JSON deserializer, to transform JSON Native responses to C# instances
            var deserializer = new PayloadDeserializer();
            // Creates an Apple Authentication manager with the deserializer
            _appleAuthManager = new AppleAuthManager(deserializer);
        }
        // Called even when no manager was created, so unsupported platforms still get the toast
        // from InitializeLogin.
        InitializeLogin();
    }

    private void InitializeLogin()
    {
        // Unsupported platform: show a toast and skip callback registration and every login
        // attempt.
        if (_appleAuthManager == null)
        {
            Toast.Show("当前平台不支持苹果账号登录");
            return;
        }

        // Registered before any login, so a revocation at any later time drops the stored ID. The
        // next InitializeLogin then falls back to a quick login instead of a state check.
        _appleAuthManager.SetCredentialsRevokedCallback((result) =>
        {
            // Sign in with Apple Credentials were revoked. 
            LogUtils.Log("Received revoked callback " + result);

            // Clear locally stored user ID
            PlayerPrefs.DeleteKey(AppleUserIdKey);
        });

        // If there is an apple ID available, we should check the credential state
        if (PlayerPrefs.HasKey(AppleUserIdKey))
        {
            var storedAppleUserId = PlayerPrefs.GetString(AppleUserIdKey);
            // Only the ID is known on this path, so an Authorized state reaches SetupGameMenu with
            // a null credential and SetupAppleData logs nothing.
            CheckCredentialStatusForUserId(storedAppleUserId);
        }
        else
        {
            // If there is no apple ID available, we should perform a login with a quick login to a setup the key.
            AttemptQuickLogin();
        }
    }

    /// <summary>
    /// Static check that works before Init and does not depend on whether the manager was created.
    /// </summary>
    public bool IsCurrentPatformSupported()
    {
        return AppleAuthManager.IsCurrentPlatformSupported;
    }

    /// <summary>
    /// Pumps the manager so the success and error lambdas below can run. It does nothing before
    /// Init or on unsupported platforms.
    /// </summary>
    public void Update()
    {
        if (_appleAuthManager != null)
        {
            _appleAuthManager.Update();
        }
    }

    public void SignInWithAppleButtonPressed()
    {
        SignInWithApple();
    }

    /// <summary>
    /// Only forgets the stored ID and leaves the Apple-side authorization as it was, so the next
    /// Init goes through AttemptQuickLogin.
    /// </summary>
    public void LoginOut()
    {
        PlayerPrefs.DeleteKey(AppleUserIdKey);
    }

    private void SetupGameMenu(string appleUserId, ICredential credential)
    {
        LogUtils.Log("SetupGameMenu  Apple User ID: " +	 appleUserId);
		
        OnLoginCallBack?.Invoke(appleUserId);

        // Cleared after one call. A second success in the same session, such as a quick login
        // followed by a button sign-in, does not re-run the first caller's handler.
        OnLoginCallBack = null;
        SetupAppleData(appleUserId, credential);
    }

    private void CheckCredentialStatusForUserId(string appleUserId)
    {
        // If there is an apple ID available, we should check the credential state
        _appleAuthManager.GetCredentialState(
            appleUserId,
            state =>
            {
                // Any state other than the three handled falls through the switch with no action
                // and no login callback.
                switch (state)
                {
                    // If it's authorized, login with that user id
                    case CredentialState.Authorized:
                        SetupGameMenu(appleUserId, null);
                        return;
                    
                    // If it was revoked, or not found, discard previous apple user id
                    case CredentialState.Revoked:
                    case CredentialState.NotFound:
                        // Only the stored ID is dropped and no login callback fires. The next
                        // InitializeLogin goes to AttemptQuickLogin.
                        PlayerPrefs.DeleteKey(AppleUserIdKey);
                        return;
                }
            },
            error =>
            {
                // Something went wrong
                LogUtils.Log("Error while trying to get credential state " + error);
            });
    }

    private void AttemptQuickLogin()
    {

        var quickLoginArgs = new AppleAuthQuickLoginArgs();

        _appleAuthManager.QuickLogin(
            quickLoginArgs,
            credential =>
            {
                // If it's an Apple credential, save the user ID, for later logins
                if (credential is IAppleIDCredential)
                {
                    // Only Apple ID credentials are stored. A password credential still reaches
                    // SetupGameMenu but leaves no key, so the next start tries a quick login
                    // again.
                    PlayerPrefs.SetString(AppleUserIdKey, credential.User);
                }
                SetupGameMenu(credential.User, credential);
            },
            error =>
            {
                LogUtils.Log("Quick Login Failed " + error.ToString());
            });
    }

    private void SignInWithApple()
    {
        // The flags are combined with bitwise OR to request both the email and the full-name scope
        // in one login.
        var loginArgs = new AppleAuthLoginArgs(LoginOptions.IncludeEmail | LoginOptions.IncludeFullName);

        _appleAuthManager.LoginWithAppleId(
            loginArgs,
            credential =>
            {
                // Save the user ID, for later logins
                PlayerPrefs.SetString(AppleUserIdKey, credential.User);
                SetupGameMenu(credential.User, credential);
            },
            error =>
            {
                // Something went wrong
                LogUtils.Log("Sign in with Apple failed " + error.ToString());
            });
    }

    public void SetupAppleData(string appleUserId, ICredential receivedCredential)
    {
        // Null arrives from the stored-ID path in CheckCredentialStatusForUserId, which has no
        // credential to describe.
        if (receivedCredential == null)
        {
            return;
        }
        // User ID
        LogUtils.Log("Apple User ID: " + appleUserId);

        // The two as-casts select at most one branch. A credential of neither type produces no log
        // beyond the user ID.
        var appleIdCredential = receivedCredential as IAppleIDCredential;
        var passwordCredential = receivedCredential as IPasswordCredential;

        // Apple ID
        if (appleIdCredential != null)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("RECEIVED APPLE ID CREDENTIAL.\nYOU CAN LOGIN/CREATE A USER WITH THIS");
            stringBuilder.AppendLine("<b>Username:</b> " + appleIdCredential.User);
            stringBuilder.AppendLine("<b>Real user status:</b> " + appleIdCredential.RealUserStatus.ToString());
            if (appleIdCredential.State != null)
            {
                stringBuilder.AppendLine("<b>State:</b> " + appleIdCredential.State);
            }
            if (appleIdCredential.IdentityToken != null)
            {
                // The token and the authorization code are logged by length only, never by
                // content.
                stringBuilder.AppendLine("<b>Identity token:</b> " + appleIdCredential.IdentityToken.Length + " bytes");
            }
            if (appleIdCredential.AuthorizationCode != null)
            {
                stringBuilder.AppendLine("<b>Authorization Code:</b> " + appleIdCredential.AuthorizationCode.Length + " bytes");
            }
            if (appleIdCredential.AuthorizedScopes != null)
            {
                stringBuilder.AppendLine("<b>Authorized Scopes:</b> " + string.Join(", ", appleIdCredential.AuthorizedScopes));
            }
            if (appleIdCredential.Email != null)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("<b>EMAIL RECEIVED: YOU WILL ONLY SEE THIS ONCE PER SIGN UP. SEND THIS INFORMATION TO YOUR BACKEND!</b>");
                stringBuilder.AppendLine("<b>You can test this again by revoking credentials in Settings</b>");
                stringBuilder.AppendLine("<b>Email:</b> " + appleIdCredential.Email);
            }
            if (appleIdCredential.FullName != null)
            {
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("<b>NAME RECEIVED: YOU WILL ONLY SEE THIS ONCE PER SIGN UP. SEND THIS INFORMATION TO YOUR BACKEND!</b>");
                stringBuilder.AppendLine("<b>You can test this again by revoking credentials in Settings</b>");
            }

            LogUtils.Log("stringBuilder 1 = " + stringBuilder.ToString());
        }
        else if (passwordCredential != null)
        {
            // Password
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("USERNAME/PASSWORD RECEIVED (iCloud?)");
            stringBuilder.AppendLine("<b>Username:</b> " + passwordCredential.User);
            // The password itself is never written: it shows as asterisks when present and as
            // "null" otherwise.
            stringBuilder.AppendLine("<b>Password:</b> " + (passwordCredential.Password != null ? "******" : "null"));

            LogUtils.Log("stringBuilder 2 = " + stringBuilder.ToString());
        }
    }

}
