using System.Text;

namespace SymeBex.Helpers
{
    public static class Strings
    {
        /// <summary>
        /// The text with backslashes, quotes and control characters written as escape sequences,
        /// as in a C# string literal (without the surrounding quotes).
        /// </summary>
        public static string ToLiteral(this string input)
        {
            var literal = new StringBuilder(input.Length);
            foreach (var c in input)
            {
                switch (c)
                {
                    case '\\': literal.Append(@"\\"); break;
                    case '"': literal.Append("\\\""); break;
                    case '\0': literal.Append(@"\0"); break;
                    case '\a': literal.Append(@"\a"); break;
                    case '\b': literal.Append(@"\b"); break;
                    case '\f': literal.Append(@"\f"); break;
                    case '\n': literal.Append(@"\n"); break;
                    case '\r': literal.Append(@"\r"); break;
                    case '\t': literal.Append(@"\t"); break;
                    case '\v': literal.Append(@"\v"); break;
                    default:
                        if (char.IsControl(c))
                        {
                            literal.Append(@"\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            literal.Append(c);
                        }
                        break;
                }
            }

            return literal.ToString();
        }
    }
}
