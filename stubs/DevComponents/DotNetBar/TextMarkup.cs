// Stand-in for DevComponents DotNetBar (commercial, not available here): the text markup that items
// and the warning box receive (<b>, <br/>, <span ...>) is shown as plain text, tags taken out.
using System.Text.RegularExpressions;

namespace DotNetBarExtensions
{
    /// <summary>Turns DotNetBar text markup into the plain text a WinForms control shows.</summary>
    public static class TextMarkup
    {
        private static readonly Regex LineBreak = new Regex(@"<br\s*/?>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");

        public static string Strip(string text)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('<') < 0)
                return text ?? string.Empty;
            string plain = Tag.Replace(LineBreak.Replace(text, "\n"), string.Empty);
            return plain.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&nbsp;", " ").Replace("&amp;", "&");
        }
    }
}
