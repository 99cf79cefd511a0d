/*
 * Tests Toggle, whose Set returns a disposable token that clears it, and WithEllipsis, which
 * shortens a string to a maximum length ending in an ellipsis.
 */
using System;
using SYVERIO.Connectivity.Mimeto.Utilities;
using SYVERIO.Connectivity.Mimeto.Utilities.Extensions.Strings;
using Xunit;

namespace Mimeto.Tests
{
    public class ToggleTests
    {
        [Fact]
        public void SetHoldsUntilDisposedAndASecondDisposeClearsNoLaterSet()
        {
            var toggle = new Toggle();
            IDisposable first = toggle.Set();
            Assert.True(toggle.IsSet);
            first.Dispose();
            Assert.False(toggle.IsSet);

            using (toggle.Set())
            {
                // Disposing the earlier, already used token again leaves this newer Set in place.
                first.Dispose();
                Assert.True(toggle.IsSet);
            }
            Assert.False(toggle.IsSet);
        }
    }

    public class StringExtensionsTests
    {
        [Fact]
        public void ALongerStringIsCutToTheMaximumWithAnEllipsis()
        {
            // A maximum of 4 keeps three characters plus the ellipsis; a string already at the
            // maximum is unchanged.
            Assert.Equal("abc…", "abcdef".WithEllipsis(4));
            Assert.Equal("abcd", "abcd".WithEllipsis(4));
            Assert.Throws<ArgumentOutOfRangeException>(() => "abcdef".WithEllipsis(1));
        }
    }
}
