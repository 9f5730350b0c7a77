// Stand-in for Microsoft Word as the add-in's host (no Word here): opens a document, loads WSWord.Connect as Word
// loads a COM add-in (OnConnection, then OnStartupComplete), clicks toolbar and menu controls by caption from
// typed commands, prints the status bar and the header's shapes after each, and on "quit" shuts the add-in down.
// Usage: WordHost <document> [--version <Word version, 16.0 when not given>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

namespace WordStandIn
{
    public class WordHost
    {
        public readonly Application Word;
        private readonly IDTExtensibility2 _addIn;

        public WordHost(string document, string version)
        {
            Word = new Application(version) { Visible = true };
            Word.Documents.Add(new Document(Path.GetFullPath(document)));
            _addIn = (IDTExtensibility2)Activator.CreateInstance(Type.GetType("WSWord.Connect, WSWord", true));
            Array custom = new object[0];
            _addIn.OnConnection(Word, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            _addIn.OnStartupComplete(ref custom);
        }

        // every control of every command bar, popups' controls after their popup
        public IEnumerable<CommandBarControl> Controls()
        {
            foreach (CommandBar bar in Word.CommandBars)
                foreach (CommandBarControl control in Walk(bar.Controls))
                    yield return control;
        }

        private static IEnumerable<CommandBarControl> Walk(CommandBarControls controls)
        {
            foreach (CommandBarControl control in controls)
            {
                yield return control;
                if (control is CommandBarPopup)
                    foreach (CommandBarControl inner in Walk(((CommandBarPopup)control).Controls))
                        yield return inner;
            }
        }

        // clicks the first enabled button with the caption, as a user would
        public string Click(string caption)
        {
            CommandBarControl control = Controls().FirstOrDefault(c => c is CommandBarButton && c.Caption.Replace("&", "") == caption.Replace("&", ""));
            if (control == null)
                return "no control \"" + caption + "\"";
            if (!control.Enabled)
                return "\"" + caption + "\" is disabled";
            control.Execute();
            return null;
        }

        public string State()
        {
            Document doc = Word.ActiveDocument;
            string state = "status: " + Word.StatusBar;
            foreach (Shape s in doc.Header.Shapes.Items)
                state += string.Format("\nheader: {0} left={1} top={2} width={3} height={4} first page different={5}", s.FileName,
                    s.Left, s.Top, s.Width, s.Height, doc.PageSetup.DifferentFirstPageHeaderFooter != 0 ? "yes" : "no");
            return state;
        }

        public void Quit()
        {
            Array custom = new object[0];
            _addIn.OnBeginShutdown(ref custom);
            _addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1 && !(args.Length == 3 && args[1] == "--version"))
            {
                Console.Error.WriteLine("usage: WordHost <document> [--version <Word version>]");
                return 2;
            }
            WordHost host = new WordHost(args[0], args.Length == 3 ? args[2] : "16.0");
            Console.WriteLine(host.State());
            string command;
            while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
            {
                if (command.Trim().Length == 0)
                    continue;
                string refused = host.Click(command.Trim());
                Console.WriteLine(refused ?? host.State());
            }
            host.Quit();
            return 0;
        }
    }
}
