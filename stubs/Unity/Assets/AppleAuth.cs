// Stands in for Sign in with Apple for Unity (AppleAuth): sign-in answers with the account named in the setting APPLE_ACCOUNT, else the user cancels.
using System;
using AppleAuth.Enums;
using AppleAuth.Interfaces;
using AppleAuth.Native;
using UnityEngine.StandIn;

namespace AppleAuth.Enums
{
    public enum CredentialState { Revoked, Authorized, NotFound }

    [Flags]
    public enum LoginOptions { IncludeFullName = 1, IncludeEmail = 2 }

    public enum RealUserStatus { Unsupported, Unknown, LikelyReal }
}

namespace AppleAuth.Interfaces
{
    public interface ICredential
    {
        string User { get; }
    }

    public interface IPersonName
    {
    }

    public interface IAppleIDCredential : ICredential
    {
        byte[] IdentityToken { get; }
        byte[] AuthorizationCode { get; }
        string State { get; }
        string[] AuthorizedScopes { get; }
        IPersonName FullName { get; }
        string Email { get; }
        RealUserStatus RealUserStatus { get; }
    }

    public interface IPasswordCredential : ICredential
    {
        string Password { get; }
    }

    public interface IAppleError
    {
    }

    public interface IAppleAuthManager
    {
        void QuickLogin(AppleAuthQuickLoginArgs quickLoginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback);
        void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback);
        void GetCredentialState(string userId, Action<CredentialState> successCallback, Action<IAppleError> errorCallback);
        void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback);
        void Update();
    }
}

namespace AppleAuth.Extensions
{
    public static class PersonNameExtensions
    {
        public static string ToLocalizedString(this IPersonName personName) { return personName.ToString(); }
    }
}

namespace AppleAuth.Native
{
    public class PayloadDeserializer
    {
    }
}

namespace AppleAuth
{
    public class AppleAuthLoginArgs
    {
        public AppleAuthLoginArgs(LoginOptions options) { }
    }

    public class AppleAuthQuickLoginArgs
    {
    }

    public class AppleAuthManager : IAppleAuthManager
    {
        /// <summary>The user closed the Apple sheet: the code Apple gives a cancelled authorisation.</summary>
        const int CanceledCode = 1001;

        Action<string> mCredentialsRevokedCallback;

        /// <summary>
        /// Always true in this stub, while the real plugin answers true only on Apple platforms
        /// that support the sign-in.
        /// </summary>
        public static bool IsCurrentPlatformSupported { get { return true; } }

        public AppleAuthManager(PayloadDeserializer payloadDeserializer) { }

        static string Account()
        {
            string account = Settings.Get("APPLE_ACCOUNT", "");
            return string.IsNullOrEmpty(account) ? null : account;
        }

        void Answer(Action<ICredential> successCallback, Action<IAppleError> errorCallback)
        {
            string account = Account();
            MainThread.Post(() =>
            {
                if (account != null)
                {
                    successCallback?.Invoke(new AppleIDCredential(account));
                }
                else
                {
                    errorCallback?.Invoke(new AppleError(CanceledCode));
                }
            });
        }

        public void QuickLogin(AppleAuthQuickLoginArgs quickLoginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback) { Answer(successCallback, errorCallback); }

        public void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback) { Answer(successCallback, errorCallback); }

        public void GetCredentialState(string userId, Action<CredentialState> successCallback, Action<IAppleError> errorCallback)
        {
            CredentialState state = userId != null && userId == Account() ? CredentialState.Authorized : CredentialState.NotFound;
            MainThread.Post(() => successCallback?.Invoke(state));
        }

        /// <summary>
        /// The callback is kept but never called in this stub, while the real plugin calls it with
        /// the user id when Apple revokes the credentials.
        /// </summary>
        public void SetCredentialsRevokedCallback(Action<string> credentialsRevokedCallback) { mCredentialsRevokedCallback = credentialsRevokedCallback; }

        /// <summary>Answers are already posted to the player loop, so there is nothing left to pump.</summary>
        public void Update() { }

        class AppleIDCredential : IAppleIDCredential
        {
            public AppleIDCredential(string user) { User = user; }

            public string User { get; }
            /// <summary>
            /// The token, code and other details are null in this stub, whereas a real successful
            /// sign-in carries an identity token and an authorization code.
            /// </summary>
            public byte[] IdentityToken { get { return null; } }
            public byte[] AuthorizationCode { get { return null; } }
            public string State { get { return null; } }
            public string[] AuthorizedScopes { get { return null; } }
            public IPersonName FullName { get { return null; } }
            public string Email { get { return null; } }
            public RealUserStatus RealUserStatus { get { return RealUserStatus.Unknown; } }
        }

        class AppleError : IAppleError
        {
            readonly int mCode;

            public AppleError(int code) { mCode = code; }

            public override string ToString() { return "Error " + mCode + " (com.apple.AuthenticationServices.AuthorizationError): the authorization was canceled"; }
        }
    }
}
