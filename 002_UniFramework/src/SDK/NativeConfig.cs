/*
 * Gathers the SDK's shared native-side constants. NativeMsgHelper turns a message tag string into
 * a NativeMsgType. NativeAdData is a serializable record of a platform value and four ad config
 * strings. NativeConfig names the files, folders and marker strings for Android and iOS build
 * files, along with the config asset paths. The static readonly paths are built once, when
 * NativeConfig is first touched, by joining the const folders and names, so changing a const
 * changes every path built from it.
 */
using System;
using System.IO;
using UnityEngine;

namespace SDK
{
	public static class NativeMsgHelper
	{
		private const string NATIVE_AD_MSG = "EAdMsg";
		private const string NATIVE_ANTI_MSG = "EAntiMsg";
		private const string NATIVE_LOGIN_MSG = "ELoginMsg";
		private const string NATIVE_BILLING_MSG = "EBillingMsg";

		/// <summary>
		/// Matching is exact and case-sensitive against the private tags. Any other string, null
		/// included, falls to the discard and yields INVALID.
		/// </summary>
		public static NativeMsgType GetMsgType(string msg)
		{
			return msg switch
			{
				NATIVE_AD_MSG => NativeMsgType.AD,
				NATIVE_LOGIN_MSG => NativeMsgType.LOGIN,
				NATIVE_ANTI_MSG => NativeMsgType.ANTI_ADDICTION,
				NATIVE_BILLING_MSG => NativeMsgType.BILLING,
				_ => NativeMsgType.INVALID,
			};
		}
	}

	/// <summary>
	/// [Serializable] with public fields lets Unity store this record. The Header attributes only
	/// add Inspector labels and do not change the stored field names.
	/// </summary>
	[Serializable]
	public class NativeAdData
	{
		[SerializeField]
		public int platformEnum;

		[Header("adSettingConfig")]
		public string adSettingConfig = "";
		[Header("adCacheConfig")]
		public string adCacheConfig = "";
		[Header("adKeyConfig")]
		public string adKeyConfig = "";
		[Header("adGroupConfig")]
		public string adGroupConfig = "";
	}

	public class NativeConfig
	{
		/// <summary>
		/// Export paths sit under Assets/Resources so that the load paths below, written relative
		/// to Resources and without the .asset extension, can reach the same assets through
		/// Resources loading.
		/// </summary>
		public const string ANDROID_CONFIG_EXPORT_PATH = "Assets/Resources/ESdkConfig/Android/";
		public const string IOS_CONFIG_EXPORT_PATH = "Assets/Resources/ESdkConfig/iOS/";
		public const string INIT_CONFIG_ANDROID_DEFAULT_NAME = "EL_INIT_CONFIG_ANDROID";
		public const string INIT_CONFIG_IOS_DEFAULT_NAME = "EL_INIT_CONFIG_IOS";
		public const string AD_CONFIG_ANDROID_DEFAULT_NAME = "EL_AD_CONFIG_ANDROID";
		public const string AD_CONFIG_IOS_DEFAULT_NAME = "EL_AD_CONFIG_IOS";

		public const string ANDROID_FILE_PATH = "Assets/Plugins/Android/";
		public const string ANDROID_EL_LIBS_PATH = "Assets/Plugins/Android/libs/ELLibs";
		public const string ANDROID_GOOGLE_SERVICES_NAME = "google-services.json";
		public const string MANIFEST_MAIN_NAME = "AndroidManifest.xml";
		public const string MANIFEST_LAUNCHER_NAME = "LauncherManifest.xml";
		public const string GRADLE_PROJECT_NAME = "baseProjectTemplate.gradle";
		public const string GRADLE_LAUNCHER_NAME = "launcherTemplate.gradle";
		public const string GRADLE_MAIN_NAME = "mainTemplate.gradle";
		public const string STRING_VALUE_XML_NAME = "strings.xml";

		/// <summary>
		/// Paired start and end marker lines for Gradle text. Each value includes the // prefix, so
		/// the stored string is a whole Gradle comment line.
		/// </summary>
		public const string START_FLAG_GRADLE_IMPLEMENT = "// ELSDK_START_FLAG_GRADLE_IMPLEMENT";
		public const string END_FLAG_GRADLE_IMPLEMENT = "// ELSDK_END_FLAG_GRADLE_IMPLEMENT";
		public const string START_FLAG_GOOGLE_SERVICES = "// ELSDK_START_FLAG_GOOGLE_SERVICES";
		public const string END_FLAG_GOOGLE_SERVICES = "// ELSDK_END_FLAG_GOOGLE_SERVICES";

		/// <summary>
		/// Manifest markers keep their eight leading spaces and the XML comment syntax as part of
		/// the value. START_FLAG_GRADLE_EL_MAVEN and END_FLAG_COMMON_V2 wrap the same kind of XML
		/// comment in a // prefix.
		/// </summary>
		public const string START_FLAG_MANIFEST_ACTIVITY = "        <!-- 自定义Activity -->";
		public const string START_FLAG_MANIFEST_ANDROID_9 = "        <!-- Android 9以上适配-->";
		public const string START_FLAG_MANIFEST_TOPON = "        <!-- TOPON 配置 -->";
		public const string START_FLAG_MANIFEST_MAX = "        <!-- MAX 配置 -->";
		public const string START_FLAG_ANDROID_MANIFEST = "        <!-- EL 配置 -->";
		public const string START_FLAG_GRADLE_EL_MAVEN = "//         <!-- EL MAVEN 配置 -->";
		public const string END_FLAG_COMMON_V2 = "//        <!-- END -->";
		public const string START_FLAG_APPLICATION = "<application";
		public const string END_FLAG_APPLICATION = "</application>";
		public const string END_FLAG_COMMON = "        <!-- END -->";

		public const string IOS_FILE_PATH = "Assets/Plugins/iOS/";
		public const string POD_FILE_DEFAULT_NAME = "Podfile";
		/// <summary>
		/// Podfile markers come in start/end pairs whose end text is the start text plus " end".
		/// </summary>
		public const string START_FLAG_POD_IMPLEMENT = "# pod implement";
		public const string END_FLAG_POD_IMPLEMENT = "# pod implement end";
		public const string START_FLAG_POD_GIT = "# pod git";
		public const string END_FLAG_POD_GIT = "# pod git end";
		public const string START_FLAG_POD_DEFINITIONS = "# pod definition";
		public const string END_FLAG_POD_DEFINITIONS = "# pod definition end";
		
		/// <summary>
		/// Mutable static that starts false. It belongs to the type rather than to an instance, so
		/// one assignment is seen everywhere. LOG_ENABLE below is readonly and stays true.
		/// </summary>
		[NonSerialized]
		public static bool IS_EDITOR = false;
		public static readonly bool LOG_ENABLE = true;

		/// <summary>
		/// Path.Combine adds no separator here because the folder const already ends in '/', giving
		/// Assets/Resources/ESdkConfig/Android/EL_INIT_CONFIG_ANDROID.asset.
		/// </summary>
		public static readonly string ANDROID_INIT_CONFIG_EXPORT_PATH =
			Path.Combine(ANDROID_CONFIG_EXPORT_PATH, $"{INIT_CONFIG_ANDROID_DEFAULT_NAME}.asset");
		public static readonly string IOS_INIT_CONFIG_EXPORT_PATH =
			Path.Combine(IOS_CONFIG_EXPORT_PATH, $"{INIT_CONFIG_IOS_DEFAULT_NAME}.asset");
		/// <summary>
		/// The load path is the export path relative to Resources, in the same "ESdkConfig" folder.
		/// </summary>
		public static readonly string ANDROID_INIT_CONFIG_LOAD_PATH =
			Path.Combine("ESdkConfig/Android", INIT_CONFIG_ANDROID_DEFAULT_NAME);
		/// <summary>
		/// Joins ESdkConfig/iOS with EL_INIT_CONFIG_IOS. This is IOS_INIT_CONFIG_EXPORT_PATH
		/// without its Assets/Resources/ prefix and .asset extension. The ad load paths below
		/// follow the same pattern.
		/// </summary>
		public static readonly string IOS_INIT_CONFIG_LOAD_PATH =
			Path.Combine("ESdkConfig/iOS", INIT_CONFIG_IOS_DEFAULT_NAME);
		public static readonly string ANDROID_AD_CONFIG_EXPORT_PATH =
			Path.Combine(ANDROID_CONFIG_EXPORT_PATH, $"{AD_CONFIG_ANDROID_DEFAULT_NAME}.asset");
		public static readonly string IOS_AD_CONFIG_EXPORT_PATH =
			Path.Combine(IOS_CONFIG_EXPORT_PATH, $"{AD_CONFIG_IOS_DEFAULT_NAME}.asset");
		public static readonly string ANDROID_AD_CONFIG_LOAD_PATH =
			Path.Combine("ESdkConfig/Android", AD_CONFIG_ANDROID_DEFAULT_NAME);
		public static readonly string IOS_AD_CONFIG_LOAD_PATH =
			Path.Combine("ESdkConfig/iOS", AD_CONFIG_IOS_DEFAULT_NAME);

		/// <summary>
		/// Gradle template, manifest and google-services paths sit directly in
		/// Assets/Plugins/Android/, for example Assets/Plugins/Android/mainTemplate.gradle.
		/// </summary>
		public static readonly string GRADLE_PROJECT_IN_PROJECT_PATH =
			Path.Combine(ANDROID_FILE_PATH, GRADLE_PROJECT_NAME);
		public static readonly string GRADLE_LAUNCHER_IN_PROJECT_PATH =
			Path.Combine(ANDROID_FILE_PATH, GRADLE_LAUNCHER_NAME);
		public static readonly string GRADLE_MAIN_IN_PROJECT_PATH =
			Path.Combine(ANDROID_FILE_PATH, GRADLE_MAIN_NAME);
		public static readonly string MANIFEST_MAIN_IN_PROJECT_PATH =
			Path.Combine(ANDROID_FILE_PATH, MANIFEST_MAIN_NAME);
		public static readonly string ANDROID_GOOGLE_SERVICES_PATH =
			Path.Combine(ANDROID_FILE_PATH, ANDROID_GOOGLE_SERVICES_NAME);
		/// <summary>
		/// Points inside the el.androidlib subfolder, giving
		/// Assets/Plugins/Android/el.androidlib/res/values/strings.xml.
		/// </summary>
		public static readonly string STRING_VALUE_XML_PATH =
			Path.Combine(ANDROID_FILE_PATH, $"el.androidlib/res/values/{STRING_VALUE_XML_NAME}");
		/// <summary>
		/// Gives Assets/Plugins/iOS/CopyFiles/Podfile.
		/// </summary>
		public static readonly string IOS_POD_FILE_PATH =
			Path.Combine(IOS_FILE_PATH, $"CopyFiles/{POD_FILE_DEFAULT_NAME}");
	}
}
