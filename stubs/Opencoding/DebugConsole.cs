// Stand-in for the Opencoding Console asset (Opencoding.Console.DebugConsole), the in-game debug console: it holds
// registered commands and runs one by name. No console is drawn; Instance is set only while one exists in a scene.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opencoding.Console
{
    public class DebugConsole : MonoBehaviour
    {
        public static DebugConsole Instance { get; private set; }

        private readonly Dictionary<string, Action<string[]>> commands = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);

        private void Awake() { Instance = this; }

        private void OnDestroy() { if (Instance == this) Instance = null; }

        public void RegisterCommand(string name, Action<string[]> command) { commands[name] = command; }

        // "name arg1 arg2": false when no command has that name.
        public bool RunCommand(string line)
        {
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !commands.TryGetValue(parts[0], out var command)) return false;
            command(parts[1..]);
            return true;
        }
    }
}
