/*
 * Checks the parser for the game's text data. VelmeDor.parsePair splits a line at its arrow, and
 * WinoLine also pulls the parenthesised conditions and bracketed parameters out of the id.
 * WinoFile finds lines and brace-opened groups by their first word. Each test feeds literal lines
 * and asserts the parsed pieces, including what the out values hold when a line is rejected.
 */
using Xunit;

public class DataFileTests
{
    [Fact]
    public void PairsSplitAtTheArrowAndCommentsAndBareLinesAreNotPairs()
    {
        Assert.True(VelmeDor.parsePair("ace -> 4", out var id, out var value));
        Assert.Equal(("ace", "4"), (id, value));
        // A line starting with # is rejected with both outs set to empty strings, unlike a line
        // with no arrow, which keeps its whole text as the id and leaves the value null.
        Assert.False(VelmeDor.parsePair("# ace -> 4", out id, out value));
        Assert.Equal(("", ""), (id, value));
        Assert.False(VelmeDor.parsePair("ace 4", out id, out value));
        Assert.Equal("ace 4", id);
        Assert.Null(value);
    }

    [Fact]
    public void ConditionsAndParamsAreTakenOutBeforeThePair()
    {
        var line = new WinoLine("feats-sequence (random, hard) [pyramids, drama] -> on");
        Assert.Equal(new[] { "random", "hard" }, line.conditions);
        Assert.Equal(new[] { "pyramids", "drama" }, line.parameters);
        Assert.Equal(("feats-sequence", "on"), (line.id, line.value));
        Assert.Empty(new WinoLine("ace -> 4").parameters);
        // Empty brackets still yield one empty parameter, not an empty array.
        Assert.Equal(new[] { "" }, VelmeDor.breakDownParams("ace []"));
    }

    [Fact]
    public void LinesAreFoundByTheirFirstWordAndCommentsAreSkipped()
    {
        var file = new WinoFile("test", new[] { "# a comment", "ace->4", "ace -> 5", "king -> 13" });
        Assert.True(file.FindLine("ace", out var line));
        // With two ace lines the value comes from "ace -> 5", and "ace->4", with no spaces around
        // the arrow, still parses as an ace line.
        Assert.Equal("5", line.value);
        Assert.False(file.FindLine("queen", out _));
        Assert.Equal(new[] { "ace", "ace", "king" }, file.GetAllLines().ConvertAll(l => l.id));
        // With false the comment line is kept too, so four lines come back instead of three.
        Assert.Equal(4, file.GetAllLines(false).Count);
    }

    [Fact]
    public void AGroupHoldsTheLinesUpToAndWithItsClosingBrace()
    {
        var file = new WinoFile("test", new[] { "drama -> {", "  cost -> 6", "  description -> Plays.", "}", "pyramids -> {", "  cost -> 9", "}" });
        Assert.True(file.FindGroup("pyramids", out var group));
        Assert.Equal("pyramids", group.id);
        Assert.Equal(2, group.lines.Length);
        Assert.True(group.FindLine("cost", out var cost));
        Assert.Equal("9", cost.value);
        Assert.False(group.FindLine("description", out _));
        Assert.False(file.FindGroup("medicine", out _));

        // With no closing brace the group still resolves, running to the end of the lines given
        // and holding two of them.
        var open = new WinoFile("test", new[] { "drama -> {", "   ", "  cost -> 6" });
        Assert.True(open.FindGroup("drama", out group));
        Assert.Equal(2, group.lines.Length);
    }
}
