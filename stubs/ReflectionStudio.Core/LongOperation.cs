// Stand-in for the host shell's LongOperation (ReflectionStudio.Core): shows a wait cursor on the
// owner while it lives.
using System;
using System.Windows;
using System.Windows.Input;

namespace ReflectionStudio.Core.Helpers
{
    public class LongOperation : IDisposable
    {
        private readonly FrameworkElement owner;
        private readonly Cursor cursor;

        public LongOperation(FrameworkElement owner, string message)
        {
            this.owner = owner;
            cursor = owner.Cursor;
            owner.Cursor = Cursors.Wait;
        }

        public void Dispose()
        {
            owner.Cursor = cursor;
        }
    }
}
