// Stand-in for Java's java.util.Locale as Xamarin binds it: Android cannot be built here. It reads
// the machine's UI culture and names its language in that language ("français" for French).
using System.Globalization;

namespace Java.Util
{
    public class Locale
    {
        public enum Category { Display, Format }

        readonly CultureInfo culture;

        Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default => new Locale(CultureInfo.CurrentUICulture);

        public static Locale GetDefault(Category category)
        {
            return new Locale(category == Category.Display ? CultureInfo.CurrentUICulture : CultureInfo.CurrentCulture);
        }

        /// <summary>The language's own name; the display locale is always the language's own here.</summary>
        public string GetDisplayLanguage(Locale inLocale)
        {
            CultureInfo language = culture.IsNeutralCulture ? culture : culture.Parent;
            return language.NativeName;
        }
    }
}
