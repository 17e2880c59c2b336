/*
 * Checks that SInt, SLong and SFloat read back what was set, that a new SInt reads 0, and that
 * stored text that does not parse reads as 0.
 */
using Xunit;

/// <summary>
/// SInt, SLong and SFloat keep their values as base64 text through SString.
/// </summary>
public class SecureValueTests
{
    [Fact]
    public void StoredValuesReadBack()
    {
        SInt i = new SInt();
        SLong l = new SLong();
        SFloat f = new SFloat();
        Assert.Equal(0, i.value);

        i.value = -42;
        // 9000000000 is past int's range, so this needs the full long.
        l.value = 9000000000L;
        f.value = 2.5f;

        Assert.Equal(-42, i.value);
        Assert.Equal(9000000000L, l.value);
        Assert.Equal(2.5f, f.value);
        Assert.NotEqual("-42", i.valuebase64);
    }

    [Fact]
    public void BadStoredTextReadsAsZero()
    {
        SInt i = new SInt();
        i.valuebase64 = SString.ToBase64("not a number");

        Assert.Equal(0, i.value);
        // A new SInt given the same stored text also reads 0.
        Assert.Equal(0, new SInt { valuebase64 = i.valuebase64 }.value);
    }
}
