/*
 * Declares a COM interop view of the Excel application interface that exposes only the Visible
 * property, whose getter and setter both map to dispatch ID 558 with LCID conversion at index
 * zero.
 */
namespace Microsoft.Office.Interop.Excel
{
    [System.Reflection.DefaultMember("_Default")]
    [System.Runtime.InteropServices.Guid("000208D5-0000-0000-C000-000000000046")]
    [System.Runtime.InteropServices.TypeIdentifier]
    [System.Runtime.InteropServices.ComImport]
    public interface _Application
    {
        bool Visible
        {
            [System.Runtime.InteropServices.DispId(558)]
            [System.Runtime.InteropServices.LCIDConversion(0)]
            get;
            [System.Runtime.InteropServices.DispId(558)]
            [System.Runtime.InteropServices.LCIDConversion(0)]
            [param: System.Runtime.InteropServices.In]
            set;
        }
    }
}
