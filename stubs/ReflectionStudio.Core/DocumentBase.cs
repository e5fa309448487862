// Stand-in for the host shell's document base class (ReflectionStudio.Core): a plain UserControl
// with the title and the SetUp call that the shell makes when it opens a document.
using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
