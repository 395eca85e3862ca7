/*
 * Checks that Launcher, used as IJavascriptObjectResolver, resolves only the name "launcher" to
 * its JavascriptHandler, and for another name answers false with a null result.
 */
using MelbeVik.Interfaces;
using MelbeVik.ViewModel.Views;
using Xunit;

namespace MelbeVik.Tests
{
    public class LauncherTests
    {
        [Fact]
        public void PageReachesTheJavascriptHandlerAsLauncherOnly()
        {
            var launcher = new Launcher();
            IJavascriptObjectResolver resolver = launcher;

            Assert.True(resolver.TryResolve("launcher", out var handler));
            Assert.Same(launcher.JavascriptHandler, handler);
            Assert.False(resolver.TryResolve("window", out var other));
            Assert.Null(other);
        }
    }
}
