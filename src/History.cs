/*
 * Keeps executed commands and their results in two parallel lists that are pushed and popped
 * together, so index i in each refers to the same step. DumpCommands returns the commands in
 * execution order without face-ups, counting first so the array has exactly the right size.
 */
using System.Collections.Generic;

namespace Solitaire
{
  public class History
  {
    List<CommandResult> _results = new List<CommandResult>(128);
    List<Command> _commands = new List<Command>(128);

    public History()
    {
    }

    public int Count => _results.Count;

    public void Add(Command command, CommandResult result)
    {
      _commands.Add(command);
      _results.Add(result);
    }

    public bool Empty() => _results.Empty();

    public CommandResult Top()
    {
      if (_results.Empty())
        return null;

      return _results[_results.Count - 1];
    }

    public CommandResult Pop()
    {
      // An empty history gives null; GameCore checks Empty before calling.
      if (_results.Empty())
        return null;

      var result = _results.Pop();
      _commands.Pop();
      return result;
    }

    /// <summary>
    /// Commandsをダンプする
    /// ※ 現在faceUpは保存しない
    /// </summary>
    /// <returns></returns>
    public Command[] DumpCommands()
    {
      var size = 0;
      foreach (var c in _commands)
      {
        if (c.IsFaceUp())
          continue;

        ++size;
      }

      var index = 0;
      var commands = new Command[size];
      foreach (var c in _commands)
      {
        if (c.IsFaceUp())
          continue;

        commands[index++] = c;
      }

      return commands;
    }
  }
}
