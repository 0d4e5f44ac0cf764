/*
 * PrependPrefix keeps a number that starts with +, turns a leading 00 into +, and puts +34 before
 * a bare number.
 */
using Xunit;

public class LoginRuleTests
{
    [Theory]
    [InlineData("+34600111222", "+34600111222")]
    [InlineData("0034600111222", "+34600111222")]
    [InlineData("600111222", "+34600111222")]
    public void PrependPrefixKeepsReplacesOrAddsTheCountryPrefix(string typed, string sent)
    {
        Assert.Equal(sent, DVLogin.PrependPrefix(typed, LoginManager.PREFIXPLUS, LoginManager.PREFIXZEROS));
    }
}
