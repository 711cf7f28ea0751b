/*
 * Loads a text asset from Resources under "Data/", splits it into non-empty lines and wraps them
 * in a WinoFile. Each WinoLine is built by stripping the first (...) block as conditions, then the
 * first [...] block as parameters, and splitting what remains at "->" into an id and a value.
 * WinoFile keeps raw text and parses lines only when they are looked up. FindGroup gathers the
 * lines between an id's "{" header and the closing "}" into a WinoGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VelmeDor
{
    /// <summary>
    /// parsePair skips this separator by a fixed two characters, so changing its length also means
    /// changing that offset.
    /// </summary>
    private static string pairSeparator = "->";
    #region loading

    public static Dictionary<string, WinoFile> cache = new Dictionary<string, WinoFile>();

    public static WinoFile GetDataFile(string name)
    {
        return GetDataFileAndroid(name);
    }
    public static WinoFile GetDataFileAndroid(string name)
    {
        var text = Resources.Load<TextAsset>("Data/" + name).text;
        // Splitting on both '\r' and '\n' with empty entries removed makes CRLF and LF files give
        // the same lines and drops blank lines.
        var lines = text.Split(new[]
        {
            '\r', '\n'
        }, StringSplitOptions.RemoveEmptyEntries);
        return new WinoFile(name, lines);
    }

    #endregion


    /// <summary>
    /// Takes the text between the first '[' and the first ']', splits it at commas and trims each
    /// item, so "card [a, b]" gives {"a","b"}. It returns an empty array when either bracket is
    /// missing, but "[]" gives one empty string.
    /// </summary>
    public static string[] breakDownParams(string line)
    {

        var indexOfFirstOpenBracket = line.IndexOf('[');
        var indexOfFirstCloseBracket = line.IndexOf(']');

        if (indexOfFirstOpenBracket == -1 || indexOfFirstCloseBracket == -1)
        {
            return new string[] { };
        }

        var paramsString = line.Substring(indexOfFirstOpenBracket + 1, indexOfFirstCloseBracket - indexOfFirstOpenBracket - 1);
        var paramsList = paramsString.Split(',');

        for (int i = 0; i < paramsList.Length; i++)
        {
            paramsList[i] = paramsList[i].Trim();
        }

        return paramsList;
    }

    /// <summary>
    /// newLine loses the first [...] block and keeps the text on both sides, so "ace [x] -&gt; 4"
    /// becomes "ace  -&gt; 4", which parsePair later trims. Without both brackets newLine is the
    /// input unchanged.
    /// </summary>
    public static string[] consumeParams(string line, out string newLine)
    {
        newLine = line;
        var names = breakDownParams(line);

        var indexOfFirstOpenBracket = line.IndexOf('[');
        var indexOfFirstCloseBracket = line.IndexOf(']');

        if (indexOfFirstOpenBracket != -1 && indexOfFirstCloseBracket != -1)
        {
            newLine = line.Substring(0, indexOfFirstOpenBracket) + line.Substring(indexOfFirstCloseBracket + 1);

        }

        return names;
    }

    /// <summary>
    /// Same rules as breakDownParams, applied to the first '(' and the first ')'.
    /// </summary>
    public static string[] breakDownConditions(string line)
    {

        var indexOfFirstOpenBracket = line.IndexOf('(');
        var indexOfFirstCloseBracket = line.IndexOf(')');

        if (indexOfFirstOpenBracket == -1 || indexOfFirstCloseBracket == -1)
        {
            return new string[] { };
        }

        var paramsString = line.Substring(indexOfFirstOpenBracket + 1, indexOfFirstCloseBracket - indexOfFirstOpenBracket - 1);
        var paramsList = paramsString.Split(',');

        for (int i = 0; i < paramsList.Length; i++)
        {
            paramsList[i] = paramsList[i].Trim();
        }

        return paramsList;
    }

    /// <summary>
    /// Mirrors consumeParams for the (...) block.
    /// </summary>
    public static string[] consumeConditions(string line, out string newLine)
    {
        newLine = line;
        var names = breakDownConditions(line);

        var indexOfFirstOpenBracket = line.IndexOf('(');
        var indexOfFirstCloseBracket = line.IndexOf(')');

        if (indexOfFirstOpenBracket != -1 && indexOfFirstCloseBracket != -1)
        {
            newLine = line.Substring(0, indexOfFirstOpenBracket) + line.Substring(indexOfFirstCloseBracket + 1);

        }

        return names;
    }


    /// <summary>
    /// Returns true only when the separator is present. Empty lines and lines whose very first
    /// character is '#' give empty id and value. A line without "-&gt;" keeps the whole untrimmed
    /// line as id with a null value. An indented '#' is not treated as a comment.
    /// </summary>
    public static bool parsePair(string line, out string lvalue, out string rvalue)
    {
        if (line.Length == 0 || line[0] == '#')
        {
            lvalue = string.Empty;
            rvalue = string.Empty;
            return false;
        }

        var index = line.IndexOf(pairSeparator);
        if (index == -1)
        {
            lvalue = line;
            rvalue = null;
            return false;
        }

        lvalue = line.Substring(0, index).Trim();
        // For "ace -> 4" the index is 4, giving id "ace" and value "4" after trimming.
        rvalue = line.Substring(index + 2, line.Length - (index + 2)).Trim();

        return true;
    }

    /// <summary>
    /// Only the first occurrence is replaced; the text comes back unchanged when search is absent.
    /// </summary>
    public static string ReplaceFirst(string text, string search, string replace)
    {
        var pos = text.IndexOf(search);
        if (pos < 0)
        {
            return text;
        }
        return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
    }

}

public class WinoFile
{
    private string name;
    private string[] lines;

    public WinoFile(string name, string[] lines)
    {
        this.lines = lines;
    }

    /// <summary>
    /// Compares id with the text before the first space, so "ace -&gt; 4" matches "ace" but
    /// "ace-&gt;4" does not. The first matching line wins.
    /// </summary>
    public bool FindLine(string id, out WinoLine winoLine)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            var splitted = lines[i].Split(' ');
            if (splitted[0] == id)
            {
                winoLine = new WinoLine(lines[i]);
                return true;
            }
        }
        winoLine = null;
        return false;
    }
    //returns everything that has an id, with and extracted value
    public List<WinoLine> GetAllLines(bool skipComments = true)
    {
        var ret = new List<WinoLine>();
        for (int i = 0; i < lines.Length; i++)
        {

            var winoLine = new WinoLine(lines[i]);
            // With skipComments set, lines whose parsed id is empty are dropped, such as '#'
            // comments. Lines without "->" are kept with a null value.
            if (!skipComments || !string.IsNullOrEmpty(winoLine.id))
            {
                ret.Add(winoLine);
            }
        }
        return ret;
    }

    public bool FindGroup(string id, out WinoGroup winoGroup)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            var splitted = lines[i].Split(' ');
            // The header must have id as its first word and "{" as its third, as in "suits -> {".
            if (splitted[0] == id && splitted.Length > 2 && splitted[2] == "{")
            {
                var listLines = new List<WinoLine>();
                // This loop starts on the header and stops after adding the first line whose
                // trimmed text begins with '}', so that closing line is included as a member. A
                // group left open runs to the end of the file.
                while (i + 1 < lines.Length && !lines[i].Trim().StartsWith("}"))
                {
                    i++;
                    var line = new WinoLine(lines[i]);
                    listLines.Add(line);
                }
                winoGroup = new WinoGroup();
                winoGroup.id = id;
                winoGroup.lines = listLines.ToArray();
                return true;
            }
        }
        winoGroup = null;
        return false;

    }
}

public class WinoLine
{
    public string id;
    public string value;
    public string[] parameters;
    public string[] conditions;
    public WinoLine()
    {

    }

    public WinoLine(string line)
    {
        // Conditions are stripped before parameters, and only the leftover text is split into id
        // and value.
        conditions = VelmeDor.consumeConditions(line, out line);
        parameters = VelmeDor.consumeParams(line, out line);
        VelmeDor.parsePair(line, out id, out value);
    }

}

public class WinoGroup : WinoLine
{
    public WinoLine[] lines;
    /// <summary>
    /// Searches the already parsed member lines by exact id and returns the first match.
    /// </summary>
    public bool FindLine(string id, out WinoLine winoLine)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].id == id)
            {
                winoLine = lines[i];
                return true;
            }
        }
        winoLine = null;
        return false;
    }
}
