// Stand-in for the I2 Localization asset: no language data ships, so a term translates to itself.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage = "English";

        public static string GetTermTranslation(string Term)
        {
            return Term;
        }
    }
}
