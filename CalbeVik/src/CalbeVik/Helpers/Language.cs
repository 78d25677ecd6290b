namespace CalbeVik.Helpers
{
    // The values of App.Lang: 0 Arabic, 1 English.
    public static class Language
    {
        public const int AR = 0;
    }
}
