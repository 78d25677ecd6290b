namespace CalbeVik.DependencyServices
{
    public interface IFileHelper
    {
        void SaveUserLanguagePreference(bool isArabic);
    }
}
