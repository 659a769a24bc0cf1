/*
 * Reports the device's country and language codes from a per-platform source chosen once in Awake.
 * On iOS a native call is asked to push the values back through SetCountryCode and
 * SetLanguageCode. On Android the default java.util.Locale is queried on each request, and
 * elsewhere empty strings come back. The getters prefer a pushed value and otherwise ask the
 * source, so Awake must run before either is called.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using VelteVia;

public class SystemDataPlugin : SingletonMonoBehaviour<SystemDataPlugin> {

  public interface SystemDataPluginInterface {
    string CountryCode();
    string LanguageCode();
  }

  private class SystemDataPluginOnIOS : SystemDataPluginInterface {

    private string gameObjectName;

    [DllImport("__Internal")]
    private static extern void _get_country_code(string go, string method);
    [DllImport("__Internal")]
    private static extern void _get_language_code(string go, string method);

    public SystemDataPluginOnIOS(string go) {
      this.gameObjectName = go;
    }

    /// <summary>
    /// Hands the native side this GameObject's name and the setter names; this is the only way iOS
    /// values arrive, since the getters here return empty strings.
    /// </summary>
    public void SetData() {
      SystemDataPluginOnIOS._get_country_code(this.gameObjectName, "SetCountryCode");
      SystemDataPluginOnIOS._get_language_code(this.gameObjectName, "SetLanguageCode");
    }

    public string CountryCode() {
      return string.Empty;
    }
    public string LanguageCode() {
      return string.Empty;
    }
  }

    private class SystemDataPluginOnAndroid : SystemDataPluginInterface {

        public SystemDataPluginOnAndroid() {
        }

        /// <summary>
        /// Opens Locale.getDefault() on each call and invokes the named getter, e.g. three-letter
        /// codes like JPN and jpn; the using blocks release both Java references.
        /// </summary>
        private string GetLocaleValue(string method) {
            using (AndroidJavaClass locale = new AndroidJavaClass("java.util.Locale"))
            using (AndroidJavaObject current_locale = locale.CallStatic<AndroidJavaObject>("getDefault")) {
                return current_locale.Call<string>(method);
            }
        }

        public string CountryCode() {
            return GetLocaleValue("getISO3Country");
        }
        public string LanguageCode() {
            return GetLocaleValue("getISO3Language");
        }
    }

    private class SystemDataPluginOnDammy : SystemDataPluginInterface {

        public SystemDataPluginOnDammy() {
        }

        public string CountryCode() {
            return string.Empty;
        }
        public string LanguageCode() {
            return string.Empty;
        }
    }

  private SystemDataPluginInterface system;
  private string country_code = string.Empty;
  private string language_code = string.Empty;

  void Awake() {
    if (Application.platform == RuntimePlatform.IPhonePlayer) {
      // The object's own name lets native replies target SetCountryCode and SetLanguageCode on it.
      var ios = new SystemDataPluginOnIOS(name);
      ios.SetData();
      system = ios;
    } else if (Application.platform == RuntimePlatform.Android) {
      system = new SystemDataPluginOnAndroid();
    } else {
      system = new SystemDataPluginOnDammy();
    }
  }

  public string CountryCode() {
    // A null or empty cached value counts as unset, so setting an empty string restores the
    // platform fallback.
    return !string.IsNullOrEmpty(this.country_code) ? this.country_code : this.system.CountryCode();
  }
  public string LanguageCode() {
    return !string.IsNullOrEmpty(this.language_code) ? this.language_code : this.system.LanguageCode();
  }
  public void SetCountryCode(string code) {
    this.country_code = code;
  }
  public void SetLanguageCode(string code) {
    this.language_code = code;
  }
}
