/*
 * Builds sequential names as Prefix, Counter, Suffix, zero-padding Counter through a shared format
 * table indexed by DigitsNr when CounterPrefix0 is set. Reset sets Counter back to zero.
 */
using System;

namespace SewageCommands.NameManager {
    public class NameCreator {
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public int Counter { get; set; }
        public int Step { get; set; }
        public int DigitsNr { get; set; }
        public bool CounterPrefix0 { get; set; }
        public string GetNextName() {
            string name = "";
            name += Prefix;
            if (CounterPrefix0) {
                string intFormat = NameManagerController.intFormats[DigitsNr];
                name += String.Format(intFormat, Counter);
            } else name += Counter.ToString();
            name += Suffix;
            // Counter advances after formatting, so Counter 0 and Step 10 give names with 0, then
            // 10, then 20.
            Counter += Step;
            return name;
        }

        public void Reset() {
            Counter = 0;
        }
    }
}
