/*
 * Declares the framework's shared enums for packages, third-party vendors, build modes,
 * environments, device types and platforms, plus a static class of path and prefix strings. Each
 * enum pins its first member to 0 and lets the rest count up by one, so a member's number depends
 * on its position. The Constants strings are compile-time concatenations of their root constants,
 * so changing a root changes every path built from it.
 */
namespace Renvetra.Framework.Core
{
	/// <summary>
	/// Package Type, as defined & used in Renvetra Framework
	/// </summary>
	public enum PackageType
	{
		/// <summary>
		/// Members after Account take 1, 2, 3 and so on in order, e.g. Audio is 4; inserting or
		/// reordering members renumbers every later one, which changes any value stored or compared
		/// as a number.
		/// </summary>
		Account = 0,
		Achievement,
		Advertisement,
		Analytic,
		Audio,
		AutoBuild,
		AutoTest,
		Asset,
		AssetBundle,
		CloudSave,
		Connectivity,
		Database,
		Device,
		Debug,
		Error,
		Inbox,
		Leaderboard,
		LiveOp,
		Localization,
		Notification,
		Parser,
		Permission,
		Purchasing,
		Referral,
		RemoteData,
		Scheduler,
		Share,
		Shop,
		Support,
		Time,
		Tween,
		UI,
		Utility,
		UserData,
		Video,
		Web
	}

	/// <summary>
	/// Thirdparty Vendor, as defined & used in Renvetra Framework
	/// </summary>
	public enum ThirdpartyVendor
	{
		/// <summary>
		/// Numbered the same way as PackageType, so Facebook is 4 and UnityService is 15.
		/// </summary>
		AdaptiveIcon = 0,
		Admob,
		AndroidBackup,
		Appsflyer,
		Facebook,
		Firebase,
		GameAnalytics,
        NotificationAgasper,
		NativeShare,
		Onyx,
		PlayServiceResolver,
		RuntimePermission,
		Topaz,
		TouchConsole,
		UnityPurchasing,
		UnityService,
	}

	/// <summary>
	/// Build mode, as defined in Renvetra Framework
	/// </summary>
	public enum BuildMode
	{
		Development = 0,
		Release,
		ReleaseTest,
		Showcase
	}

	public enum Environment
	{
		Sandbox = 0,
		Production
	}

	public enum DeviceType
	{
		FAT = 0,
		ARMV7,
		X86
	}

	public enum Platform
	{
		/// <summary>
		/// Android is the only named platform value.
		/// </summary>
		Android = 0
	}

	public static class Constants
	{
		/// <summary>
		/// Every root below is built by concatenation and ends in a slash, e.g. CORE_ROOT is
		/// Assets/Renvetra/Framework/Core/.
		/// </summary>
		public const string ROOT_PATH = "Assets/Renvetra/Framework/";
		public const string CORE_ROOT = ROOT_PATH + "Core/";
		public const string PACKAGE_ROOT = ROOT_PATH + "Package/";
		public const string THIRDPARTY_ROOT = ROOT_PATH + "Thirdparty/";
		public const string INTEGRATOR_ROOT = ROOT_PATH + "Integrator/";
		public const string GENERATED_RESOURCE_ROOT = ROOT_PATH + "Generated/Resources/";

		/// <summary>
		/// Exported paths start from a relative Archives/ folder, not ROOT_PATH, e.g.
		/// EXPORTED_CORE_PATH is Archives/Core/.
		/// </summary>
		public const string EXPORTED_PATH = "Archives/";
		public const string EXPORTED_CORE_PATH = EXPORTED_PATH + "Core/";
		public const string EXPORTED_PACKAGE_PATH = EXPORTED_PATH + "Package/";
		public const string EXPORTED_THIRDPARTY_PATH = EXPORTED_PATH + "Thirdparty/";
		public const string EXPORTED_INTEGRATOR_PATH = EXPORTED_PATH + "Integrator/";

		public const string EDITOR_ROOT = "Renvetra/Framework/";
		public const string EDITOR_CORE_ROOT = EDITOR_ROOT + "Core/";
		public const string EDITOR_PACKAGE_ROOT = EDITOR_ROOT + "Package/";
		public const string EDITOR_INTEGRATOR_ROOT = EDITOR_ROOT + "Thirdparty/";
		public const string EDITOR_PLUGIN_ROOT = EDITOR_ROOT + "Plugin/";
		public const string EDITOR_COMPONENT_ROOT = "Renvetra/";

		public const string DEBUG_TAB_ROOT = "AGT/";
		public const string DEBUG_EXAMPLE_ROOT = "Example/";
		public const string DEBUG_PACKAGE_ROOT = DEBUG_TAB_ROOT + "Package/";
		public const string DEBUG_INTEGRATOR_ROOT = DEBUG_TAB_ROOT + "Thirdparty/";

		/// <summary>
		/// Both headers hold the same "agt." string, yet changing one leaves the other as it is.
		/// </summary>
		public const string ANALYTIC_HEADER = "agt.";
		public const string USER_PROPERTIES_HEADER = "agt.";
	}
}
