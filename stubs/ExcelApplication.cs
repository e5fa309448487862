// Stand-in for Excel itself (a host program): an Application whose window is only a Visible flag.
namespace Microsoft.Office.Interop.Excel
{
    public class Application : _Application
    {
        public bool Visible { get; set; }
    }
}
