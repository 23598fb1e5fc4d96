// Stand-in for the operating system's file dialog (the host): working replacement; the user's pending choice comes from the player's input.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds the path the user chose for the next file dialog (the player's "choose PATH" line).
    /// Take answers a dialog with it and clears it; no pending choice means the dialog was cancelled.
    /// </summary>
    public static class FileDialogHost
    {
        /// <summary>The choice for the next dialog, or null.</summary>
        public static string PendingChoice { get; set; }

        /// <summary>Answers a dialog: prints "[Dialog] title -> choice|cancelled", returns the choice (null = cancelled) and clears it.</summary>
        public static string Take(string title)
        {
            string choice = PendingChoice;
            PendingChoice = null;
            Console.WriteLine("[Dialog] " + title + " -> " + (choice ?? "cancelled"));
            return choice;
        }
    }
}
