// Part of the stand-in for the CAD host: the link between the host program (acad.exe) and the
// API stand-in. The script's lines answer the editor's prompts; strings sent by
// Document.SendStringToExecute wait here until the running command ends; messages go to Output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("acad")]

namespace Autodesk.AutoCAD.ApplicationServices
{
    internal static class HostSession
    {
        // Words sent while a command runs; they go to the front of the input when it ends.
        static readonly List<string> sent = new List<string>();
        // Input read before the script's next line.
        static readonly LinkedList<string> front = new LinkedList<string>();

        /// <summary>The script: one command word or prompt answer per line.</summary>
        internal static TextReader Input { get; set; } = TextReader.Null;

        /// <summary>Where Editor.WriteMessage and the prompts go.</summary>
        internal static TextWriter Output { get; set; } = Console.Out;

        /// <summary>Next input line (sent words first, then the script); null at the end.</summary>
        internal static string ReadLine()
        {
            if (front.Count > 0)
            {
                string word = front.First.Value;
                front.RemoveFirst();
                return word;
            }
            return Input.ReadLine();
        }

        /// <summary>Next answer to a prompt, echoed after the prompt; null at the end of the script.</summary>
        internal static string ReadAnswer()
        {
            string line = ReadLine();
            Output.WriteLine(line ?? "");
            return line?.Trim();
        }

        /// <summary>Splits what is sent as typed keys: space and new line each end a word; an empty word is Enter.</summary>
        internal static void Send(string keys)
        {
            var word = new System.Text.StringBuilder();
            foreach (char c in keys)
            {
                if (c == '\r')
                    continue;
                if (c == ' ' || c == '\n')
                {
                    sent.Add(word.ToString());
                    word.Clear();
                }
                else
                    word.Append(c);
            }
            if (word.Length > 0)
                sent.Add(word.ToString());
        }

        /// <summary>Called when a command ends (or none runs): what was sent is read next.</summary>
        internal static void FlushSent()
        {
            for (int i = sent.Count - 1; i >= 0; i--)
                front.AddFirst(sent[i]);
            sent.Clear();
        }

        internal static void Reset(TextReader input, TextWriter output)
        {
            sent.Clear();
            front.Clear();
            Input = input;
            Output = output;
        }
    }
}
