using System.Windows.Forms;

namespace TroveToolbox
{
    class ProtocolHandler
    {
        ToolboxGUI main;
        string[] args;
        string command;

        public ProtocolHandler(string[] pArgs, ToolboxGUI pMain) {
            this.main = pMain;
            this.args = pArgs;
            // Needs at least two arguments, otherwise indexing throws.
            this.command = args[1];
            this.ExecuteCommand(args[1]);
        }
        
        public void ExecuteCommand(string command) {
            // "trovetoolbox://about/" selects the page named "About"; the key lookup ignores case.
            string page = command.Replace("trovetoolbox://", "").Replace("/", "");
            if (main.tabControl.TabPages.ContainsKey(page))
            {
                main.tabControl.SelectedTab = main.tabControl.TabPages[page];
            }
        }
    }
}
