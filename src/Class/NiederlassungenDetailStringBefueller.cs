using System;
using System.Text.RegularExpressions;

namespace Gold_Ticker.Class
{
    internal class NiederlassungenDetailStringBefueller
    {
        internal static string oeffnungszeiten;
        internal static string tagEins;
        internal static string tagZwei;
        internal static string UhrzeitEins;
        internal static string UhrzeitZwei;

        /// <summary>
        /// Setzt die Strings Tag1 - Zeit Tag1 und Tag2 - Zeit2
        /// </summary>
        /// <param name="oeffnungsz"></param>
        internal static void Befuelle(string oeffnungsz)
        {
            oeffnungszeiten = oeffnungsz;

            int indexOfNumber = Regex.Match(oeffnungszeiten, @"\d+").Index;
            tagEins = oeffnungszeiten.Substring(0, (indexOfNumber - 1));
            oeffnungszeiten = oeffnungszeiten.Substring(indexOfNumber);

            int uhrindex = oeffnungszeiten.IndexOf("Uhr");
            UhrzeitEins = oeffnungszeiten.Substring(0, (uhrindex + 3));

            // Text that ends with the first "Uhr" has no second line; both parts stay empty.
            oeffnungszeiten = oeffnungszeiten.Substring(System.Math.Min(uhrindex + 4, oeffnungszeiten.Length));

            int indexSecondNumber = Regex.Match(oeffnungszeiten, @"\d+").Index;

            tagZwei = oeffnungszeiten.Substring(0, (indexSecondNumber));
            // Only newlines are trimmed, so a space before the second time remains in tagZwei.
            tagZwei = tagZwei.Trim(new Char[] { '\n' });

            UhrzeitZwei = oeffnungszeiten.Substring(Regex.Match(oeffnungszeiten, @"\d+").Index);
        }
    }
}
