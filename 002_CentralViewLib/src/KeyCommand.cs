/*
 * A keyboard command: it pairs a key and its modifiers with display text, an optional enabling
 * check and an action to run.
 */
using System.Windows.Input;


namespace CentralViewLib
{
  public class KeyCommand : IKeyCommand
  {
    public System.Windows.Input.Key Key { get; private set; }
    public ModifierKeys ModifierKeys { get; private set; }
    public string DisplayString { get; private set; }

    private System.Action execute;
    private System.Func<bool> canExecute;

    public KeyCommand(string displayString, System.Windows.Input.Key key, ModifierKeys modifierKey, System.Func<bool> canExecute, System.Action execute)
    {
      this.canExecute = canExecute;
      this.execute = execute;
      this.DisplayString = displayString;
      this.Key = key;
      this.ModifierKeys = modifierKey;
    }

    public bool CanExecute()
    {
      // When no check is given, the command counts as always enabled.
      return canExecute == null || canExecute();
    }

    public void Execute()
    {
      // The action is called without a null check, so a command needs an action before Execute is
      // used.
      execute();
    }
  }
}
