/*
 * Checks both RelayCommand forms: a given predicate gates CanExecute, its absence makes CanExecute
 * true, and Execute runs the action, in the generic form passing the parameter through.
 */
using Xunit;

namespace Memotterun.Tests
{
    public class RelayCommandTests
    {
        [Fact]
        public void PredicateGatesCanExecute_NoPredicateAlways_ExecutePassesParameter()
        {
            bool allowed = false;
            int runs = 0;
            var gated = new RelayCommand(() => runs++, () => allowed);
            // The predicate is read on each call, so flipping allowed changes the result without
            // rebuilding the command.
            Assert.False(gated.CanExecute(null));
            allowed = true;
            Assert.True(gated.CanExecute(null));
            gated.Execute(null);
            Assert.Equal(1, runs);
            Assert.True(new RelayCommand(() => { }).CanExecute(null));

            string received = null;
            var typed = new RelayCommand<string>(s => received = s, s => s == "ok");
            Assert.True(typed.CanExecute("ok"));
            Assert.False(typed.CanExecute("no"));
            Assert.True(new RelayCommand<string>(s => { }).CanExecute("any"));
            typed.Execute("ok");
            Assert.Equal("ok", received);
        }
    }
}
