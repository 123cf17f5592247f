/*
 * Formats text for display: it wraps paragraphs into lines no wider than a limit, caps the line
 * count with a truncation marker, and turns identifier-like tokens into readable phrases. Every
 * FormatTextBlock overload ends in the paragraphs-plus-StringBuilder overload, which asks
 * MostCommonCharacter for a delimiter when given none. GetStringResource looks names up in
 * application resources and falls back to SplitCamelCase. FormatAlphanumeric strips text down to
 * letters and digits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace PDXplorerDB;

/// <summary>
/// Utility class to wrap long blocks of text
/// </summary>
public class TextUtilities
{
    #region Fields

    private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Default limits for the FormatTextBlock overloads: at most 20 lines of at most 110
    /// characters.
    /// </summary>
    private const int MAX_LINES = 20;
    private const int MAX_WIDTH = 110;

    #endregion Fields

    #region Methods

    /// <summary>
    /// Each overload passes a new StringBuilder because the core overload appends line-break
    /// characters to it; a builder given to the StringBuilder overloads is changed the same way.
    /// </summary>
    public static string FormatTextBlock(string str, string truncation = "\u2026", int maxContentLines = MAX_LINES, int maxLineWidth = MAX_WIDTH)
    {
        return FormatTextBlock(str, new StringBuilder(" "), truncation, maxContentLines, maxLineWidth);
    }

    public static string FormatTextBlock(string[] paragraphs, string truncation = "\u2026", int maxContentLines = MAX_LINES, int maxLineWidth = MAX_WIDTH)
    {
        return FormatTextBlock(paragraphs, new StringBuilder(" "), truncation, maxContentLines, maxLineWidth);
    }

    public static string FormatTextBlock(string str, char charSplit, string truncation = "\u2026", int maxContentLines = MAX_LINES, int maxLineWidth = MAX_WIDTH)
    {
        return FormatTextBlock([str], new StringBuilder(charSplit.ToString()), truncation, maxContentLines, maxLineWidth);
    }

    public static string FormatTextBlock(string str, StringBuilder splitOn, string truncation = "\u2026", int maxContentLines = MAX_LINES, int maxLineWidth = MAX_WIDTH)
    {
        return FormatTextBlock([str], splitOn, truncation, maxContentLines, maxLineWidth);
    }

    public static string FormatTextBlock(string[] paragraphs, StringBuilder splitOn, string truncation = "\u2026", int maxContentLines = MAX_LINES, int maxLineWidth = MAX_WIDTH)
    {
        #region Check supplied variables
        // The joined text serves only the empty check, delimiter detection and the fallback
        // result; a null array throws here, before the try.
        var sourceText = string.Join(Environment.NewLine, paragraphs.Where(s => !string.IsNullOrEmpty(s)));
        if (sourceText == string.Empty)
            return string.Empty;
        #endregion Check supplied variables

        try
        {
            #region Build splitter and splitter list ...

            var delimiters = splitOn;
            string splitChar;
            // An empty builder means the delimiter becomes the most frequent non-word character.
            // Text with none makes MostCommonCharacter throw, and the catch then returns the text
            // unwrapped.
            if (delimiters.Length == 0)  // Detect the most used delimiter
            {
                splitChar = MostCommonCharacter(sourceText, @"\W").ToString();
                delimiters.Append(splitChar);
            }
            else  // Use the first of one or more supplied delimiters
                splitChar = delimiters[0].ToString();

            #endregion Build Splitter and SplitterList ...

            // Because the builder is split into single characters, '\r' and '\n' become split
            // points, and the pieces are refilled below, joined by the delimiter.
            delimiters.Append("\r\n").Append('\n');  // Preserve suppiled line feed characters
            var result = new string[0];  // Create a string to hold the result
            // An empty paragraph still adds one empty line. A null paragraph throws inside the
            // try, so the unwrapped text is returned.
            foreach (string p in paragraphs)
            {
                #region Add spacers to end of line ...

                var lineList = new List<string>(p.Split(delimiters.ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                for (int idx = 0; idx < lineList.Count(); idx++)
                {
                    var ln = lineList[idx];
                    // Short pieces get the delimiter back. A piece of maxLineWidth or more is cut
                    // at that width, and the rest is inserted next, where the loop cuts it again.
                    // With width 5, "abcdefghijkl" gives "abcde", "fghij" and "kl ".
                    if (ln.Length < maxLineWidth)  // suffix lines with the delimiter
                        lineList[idx] += splitChar;
                    else  // separate the overrun into a new element
                    {
                        var nextLine = ln.Substring(maxLineWidth);
                        lineList[idx] = ln.Substring(0, maxLineWidth);
                        lineList.Insert(idx + 1, nextLine);
                    }
                }

                #endregion Add spacers to end of line ...

                #region Build full width lines from each paragraph ...

                // Lines fill greedily: a piece joins the current line if the total stays within
                // the width, else it starts a new one. With width 10, "aaaa ", "bbbb " and "cc "
                // give "aaaa bbbb " and "cc ".
                var paragraphLines = new string[] { string.Empty };
                foreach (string l in lineList)
                {
                    if ((paragraphLines[paragraphLines.Count() - 1].Length + l.Length) <= maxLineWidth)
                        paragraphLines[paragraphLines.Count() - 1] += l;
                    else
                    {
                        Array.Resize(ref paragraphLines, paragraphLines.Count() + 1);  // expand existing array
                        paragraphLines[paragraphLines.Count() - 1] = l;  // add next split
                    }
                }
                // Only the paragraph's last line loses its trailing delimiters; earlier lines keep
                // them.
                paragraphLines[paragraphLines.Count() - 1] = paragraphLines[paragraphLines.Count() - 1].TrimEnd(splitChar.ToCharArray()[0]);

                #endregion Build full width lines from each paragraph ...

                #region Add stitched paragraph content to final value ...

                var previousLength = result.Count();
                _ = paragraphLines.Count();
                Array.Resize(ref result, result.Count() + paragraphLines.Count());
                Array.Copy(paragraphLines, 0, result, previousLength, paragraphLines.Count());

                #endregion Add stitched paragraph content to final value ...

                // The cap is checked after each whole paragraph. The last kept line is cut so the
                // marker fits in the width: with width 110 and a one-character marker, a
                // 110-character line keeps 109 characters plus the marker, while a 50-character
                // line simply gains it. A cap of zero or less throws, and the unwrapped text is
                // returned.
                if (result.Count() > maxContentLines)
                {
                    Array.Resize(ref result, maxContentLines);  // preserve only maxContentLines lines
                    result[maxContentLines - 1] = result[maxContentLines - 1].Length > maxLineWidth - truncation.Length
                      ? result[maxContentLines - 1].Substring(0, maxLineWidth - truncation.Length) + truncation
                      : result[maxContentLines - 1] + truncation;

                    break;
                }
            }

            return string.Join(Environment.NewLine, result);
        }
        catch
        {
            return sourceText;
        }
    }

    /// <summary>
    /// For each regex match, counts how often that match occurs as a single character in the input
    /// and keeps the highest. On a tie a space replaces the leader; otherwise the earlier leader
    /// stays. With "a-b c-d" and \W, '-' (2) beats ' ' (1). With no match the result stays empty
    /// and the final indexing throws.
    /// </summary>
    public static char MostCommonCharacter(string input, string regEx)
    {
        var max = string.Empty;
        var count = 0;
        var match = Regex.Match(input, regEx);
        while (match.Success)
        {
            var nextCount = input.Count(x => x.ToString() == match.Value);
            if (nextCount == count)
            {
                if (match.Value == " ")
                    max = match.Value;
            }
            else
            if (nextCount > count)
            {
                max = match.Value;
                count = nextCount;
            }

            match = match.NextMatch();
        }
        return max.ToCharArray()[0];
    }

    /// <summary>
    /// Keeps the characters that char.IsLetterOrDigit accepts, then applies only upper or lower
    /// case; other styles return the filtered text unchanged. "Ab-1 c" gives "ab1c" by default.
    /// </summary>
    public static string FormatAlphanumeric(string value, CaseStyle caseStyle = CaseStyle.LowerCase)
    {
        var ret = value;
        var outString = new StringBuilder();
        foreach (var c in ret)
        {
            if (char.IsLetterOrDigit(c))
                outString.Append(c);
        }

        var retvalCase = outString.ToString();
        switch (caseStyle)
        {
            case CaseStyle.UpperCase:
                retvalCase = retvalCase.ToUpper();
                break;

            case CaseStyle.LowerCase:
                retvalCase = retvalCase.ToLower();
                break;
        }

        return retvalCase;
    }

    /// <summary>
    /// Names ending in "_Id" come back verbatim. Names whose first character is unchanged by
    /// lowercasing are split as camel case without a lookup, so "partNumber" gives "Part number".
    /// All others go through FindResource. A missing key returns the name itself if it has a space
    /// or dot, otherwise its split form. An empty name throws an exception this catch does not
    /// handle.
    /// </summary>
    public static string GetStringResource(string rsrcName, CaseStyle caseStyle = CaseStyle.SentenceCase)
    {
        try
        {
            if (rsrcName.EndsWith("_Id"))
                return rsrcName;
            else if (rsrcName.Substring(0, 1).ToLowerInvariant().Equals(rsrcName.Substring(0, 1), StringComparison.InvariantCulture))
                return SplitCamelCase(rsrcName, caseStyle);

            return (string)Application.Current.FindResource(rsrcName);
        }
        catch (ResourceReferenceKeyNotFoundException ex)
        {
            if (System.Diagnostics.Debugger.IsAttached)
                Log.Info("DEBUG ONLY: " + ex.Message);
            return rsrcName.Contains(' ') || rsrcName.Contains('.') ? rsrcName : SplitCamelCase(rsrcName, caseStyle);
        }
    }

    public static string SplitCamelCase(string ccToken, CaseStyle caseStyle = CaseStyle.SentenceCase)
    {
        // Only tokens with none of these separators that are not already all upper case are
        // reworked; anything else is returned unchanged.
        if (ccToken.IndexOfAny(" ~!@#$%^&*()_+`-={}[]|\\/?<>;:.,".ToCharArray()) == -1 && ! // mixed case token
            ccToken.Equals(ccToken.ToUpper(CultureInfo.CurrentCulture), StringComparison.CurrentCulture))
        {
            // A space goes before each capital and each digit, so "Rev10" becomes "Rev 1 0". The
            // replacements then rejoin spelled-out acronyms, turning "B O M Item" into "BOM Item".
            var cleanStrings = (string.Concat(ccToken.Select(x => char.IsUpper(x) || char.IsNumber(x)
               ? " " + x
               : x.ToString()))).TrimStart(' ')
                .Replace("B O M", "BOM")
                .Replace("D B ", "DB ")
                .Replace(" U R I", " URI")
                .Replace(" U R L", " URL")
                .Split(' ');
            var joinedStrings = string.Join(" ", cleanStrings);

            switch (caseStyle)
            {
                case CaseStyle.LowerCase:
                    return joinedStrings.ToLower();

                case CaseStyle.NoChange:
                    return joinedStrings;

                // All-uppercase words such as acronyms stay as they are. The first other word is
                // capitalized only if nothing precedes it, and later words are lowercased, so
                // "BOMItemCount" gives "BOM item count".
                case CaseStyle.SentenceCase:
                    var sentenceBuilderCored = new System.Text.StringBuilder();
                    foreach (string s in cleanStrings)
                    {
                        if (!s.Equals(s.ToUpper(), StringComparison.InvariantCulture))
                        {
                            if (sentenceBuilderCored.Length != 0)
                                sentenceBuilderCored.Append(s.ToLower()).Append(' ');
                            else
                                sentenceBuilderCored.Append($"{s.Substring(0, 1).ToUpper()}{s.Substring(1).ToLower()}").Append(' ');
                        }
                        else
                            sentenceBuilderCored.Append(s).Append(' ');
                    }
                    return sentenceBuilderCored.ToString().TrimEnd(' ');

                // For English, " and ", " by ", " of " and " the " between words are lowercased
                // again after title casing.
                case CaseStyle.TitleCase:
                    var tInfo = CultureInfo.CurrentCulture.TextInfo;
                    if (!CultureInfo.CurrentCulture.TwoLetterISOLanguageName.Equals("en"))
                        return tInfo.ToTitleCase(joinedStrings);
                    else
                        return tInfo.ToTitleCase(joinedStrings)
                            .Replace(" And ", " and ")
                            .Replace(" By ", " by ")
                            .Replace(" Of ", " of ")
                            .Replace(" The ", " the ");

                case CaseStyle.UpperCase:
                    return joinedStrings.ToUpper();
                // Any other style falls through and returns the original token.
                default:
                    break;
            }
        }

        return ccToken;
    }

    #endregion Methods
}
