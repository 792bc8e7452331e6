/*
 * Builds and reads simple XML text with plain string operations: opening and closing tags, tab
 * indentation and the text between a pair of tags.
 */
using System;

public class VerySimpleXml
{
    /// <summary>
    /// Always returns at least one tab: Indent(3) gives three tabs, and Indent(0) or less still
    /// gives one.
    /// </summary>
    public static string Indent(int tabCount)
    {
        var indenter = "\t";
        for (var i = 0; i < tabCount - 1; ++i)
        {
            indenter += "\t";
        }
        return indenter;
    }
    public static string StartNode(string nodeName)
    {
        return '<' + nodeName + '>';
    }
    public static string StartNode(string nodeName, int indent) { return Indent(indent) + StartNode(nodeName); }
    public static string EndNode(string nodeName)
    {
        return "</" + nodeName + '>';
    }
    public static string EndNode(string nodeName, int indent) { return Indent(indent) + EndNode(nodeName); }
    /// <summary>
    /// Returns the text between the first opening tag and the first closing tag.
    /// NodeValue("&lt;a&gt;5&lt;/a&gt;", "a") gives "5". Both tags must be present in that order,
    /// or Substring throws.
    /// </summary>
    public static string NodeValue(string line, string nodeName)
    {
        var startTag = StartNode(nodeName);
        var endTag = EndNode(nodeName);
        var start = line.IndexOf(startTag) + startTag.Length;

        return line.Substring(start, line.IndexOf(endTag) - start);
    }


}
