/*
 * Static entry point of the SDK. Init runs once: it records the game id and secret, derives the
 * redirect URI, creates UserManager, which restores any saved session, creates SupportManager and
 * initializes analytics. Instance lazily creates the singleton together with a TopazCron
 * GameObject, which UserManager uses to schedule token refreshes.
 */
using UnityEngine.Scripting;
using Renvetra.Topaz.Unity.Managers;
using Renvetra.Topaz.Unity.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Renvetra.Topaz.Unity
{
	public class Topaz
    {
        static Topaz _instance = null;
        
        internal TopazCron _cron;
        
        public Topaz()
        {
            
        }

	    public static Topaz Instance {
		    get {
			    if(_instance == null)
			    {
				    _instance = new Topaz();
				    // The cron is created together with the singleton, so the first access to
				    // Instance, for example from UserManager.Init, spawns the TopazCron object.
				    _instance._cron = new GameObject("TopazCron").AddComponent<TopazCron>();
			    }
			    return _instance;
		    }
	    }
	    
	    public static UserManager User {get; private set;} 
	    public static SupportManager Support { get; private set; }

        public static bool IsInitialized { get; private set; } 

        public static string GameId { get; internal set; } 
        public static string ClientSecretKey { get; set; }
        public static string RedirectUri { get; set; } 

		public static void Init(TopazInitOptions options) {
		    
			if(IsInitialized) {
				Debug.LogWarning("Topaz SDK already initialized, please make sure Topaz.Init() only called once");
				return;
			}

			GameId = options.GameID;
			RedirectUri = $"{Application.identifier}://oauth2redirect";
			ClientSecretKey = options.GameSecret;

			// GameId and ClientSecretKey are already set at this point, because User.Init may send
			// a token refresh that uses them.
			User = new UserManager();
			User.Init();
			Support = new SupportManager(); 
			
			AnalyticsManager.Init(options.AnalyticID, options.AnalyticClientSecretKey, options.RenvetraID);

			// Set last, so a call that throws partway through leaves the SDK uninitialized and
			// lets Init run again.
			IsInitialized = true;
		}

		private static void InitCheck()
		{
			if(!IsInitialized) {
				Debug.LogError("Topaz SDK have not initialized, please call Topaz.Init() before other function call");
				return;
			}
		}
    }
}
