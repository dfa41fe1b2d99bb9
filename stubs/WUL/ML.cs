// 替身：外部界面库 WUL.Localization 的多语言文字。没有语言文件：GetText 返回给出的默认文字，否则返回文字编号。
namespace WUL.Localization
{
    public static class ML
    {
        public static string ActiveLanguageId
        {
            get { return "ENG"; }
        }

        public static string GetText(string id)
        {
            return id;
        }

        public static string GetText(string id, string defaultText)
        {
            return string.IsNullOrEmpty(defaultText) ? id : defaultText;
        }
    }
}
