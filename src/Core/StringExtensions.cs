/*
 * Removes diacritics by decomposing the text to Unicode Form D, dropping every non-spacing mark,
 * then recomposing to Form C; calling it on a null string throws NullReferenceException.
 */
using System.Globalization;
using System.Linq;
using System.Text;

namespace InovarMais.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text without diacritics: "Educação" gives "Educacao".
        /// </summary>
        public static string StripAccents(this string texto)
        {
            // Form D splits an accented letter into its base letter and a combining mark, so "ç"
            // becomes "c" plus a cedilla, and the filter drops the mark.
            var semAcentos = texto.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);

            return new string(semAcentos.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
