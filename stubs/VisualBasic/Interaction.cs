// Stand-in for Microsoft.VisualBasic.Interaction.MsgBox (the VB runtime), which Mono on Debian
// lacks and the served NuGet package leaves out. It shows the message box through Windows Forms.
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
    public enum MsgBoxStyle { OkOnly = 0 }

    public sealed class Interaction
    {
        private Interaction() { }

        public static void MsgBox(object Prompt, MsgBoxStyle Buttons, object Title)
        {
            MessageBox.Show(System.Convert.ToString(Prompt), Title == null ? "Microsoft Word" : Title.ToString(), MessageBoxButtons.OK);
        }
    }
}
