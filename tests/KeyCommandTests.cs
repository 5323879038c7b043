using System.Windows.Input;
using CentralViewLib;
using Xunit;

namespace Tests
{
    /// <summary>The page shortcuts of CentralViewLib (the only part of it that loads without WPF).</summary>
    public class KeyCommandTests
    {
        [Fact]
        public void ShortcutWithoutCanExecuteIsAlwaysAvailable()
        {
            int runs = 0;
            IKeyCommand reset = new KeyCommand("ALT+R", Key.R, ModifierKeys.Alt, null, () => runs++);
            Assert.True(reset.CanExecute());
            reset.Execute();
            Assert.Equal(1, runs);

            IKeyCommand find = new KeyCommand("ALT+F", Key.F, ModifierKeys.Alt, () => false, () => runs++);
            Assert.False(find.CanExecute());
        }
    }
}
