// Stand-in for PawnIO_setup.exe, the setup of the PawnIO kernel driver for Windows: it installs nothing.
static class Setup
{
    static void Main(){ System.Windows.Forms.MessageBox.Show("This is a stand-in for the PawnIO driver setup. PawnIO is a Windows kernel driver; nothing is installed.","PawnIO setup"); }
}
