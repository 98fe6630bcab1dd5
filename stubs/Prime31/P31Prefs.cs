// Stand-in for Prime31's cloud key-value store: there is no cloud to sync with.
namespace Prime31
{
    public static class P31Prefs
    {
        public static bool synchronize()
        {
            return false;
        }
    }
}
