// Stand-in for the Android activity plug-in that the scripts reach through UnityEngine's
// AndroidJavaClass / AndroidJavaObject (a device): its locale getters answer as the activity does,
// with a message on the next frame to the FirebaseManager object carrying this machine's region name,
// region code and language code (United States / US / en when the machine sets no locale).
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            RegionInfo region;
            try { region = new RegionInfo(culture.Name); } catch (System.ArgumentException) { region = null; }
            if (region == null || region.TwoLetterISORegionName.Length != 2 || region.TwoLetterISORegionName == "IV") region = new RegionInfo("US");
            string language = culture.Name.Length > 0 ? culture.TwoLetterISOLanguageName : "en";
            string answer = methodName == "GetUserDisplayCountry" ? region.EnglishName
                : methodName == "GetUserCountryCode" ? region.TwoLetterISORegionName
                : methodName == "GetUserLanguageCode" ? language : null;
            if (answer != null) Engine.Post(() => UnitySendMessage("FirebaseManager", "Set" + methodName.Substring(3), answer));
        }

        static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find(objectName);
            if (target) target.SendMessage(methodName, message);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        public T CallStatic<T>(string methodName, params object[] args) where T : AndroidJavaObject, new() { return new T(); }
    }
}
