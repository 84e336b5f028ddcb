// Plain sign-in stand-in for Facebook.Unity: Init marks itself initialised, a login request is
// logged and answered as not signed in. It signs nobody in.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IEnumerable<string> Permissions { get; }
    }

    public static class FB
    {
        class Resultado : ILoginResult
        {
            public string Error => "No se ha iniciado sesion";
            public bool Cancelled => true;
            public IEnumerable<string> Permissions { get; set; }
        }

        public static string AppId { get; set; } = "0";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("FB.LogInWithReadPermissions: " + string.Join(", ", permissions ?? new string[0]));
            // Every login is answered at once as cancelled with an error, and IsLoggedIn stays
            // false; the Facebook SDK shows a login dialog first.
            callback?.Invoke(new Resultado { Permissions = permissions });
        }
    }
}
